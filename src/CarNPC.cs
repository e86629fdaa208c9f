/*
 * Moves an NPC vehicle along a spline with a trailing shadow and removes it at the last waypoint.
 * On its first collision the spline stops so physics takes over. Entering a trigger named
 * CarBeepRange plays a beep or a train sound.
 */
using UnityEngine;

public class CarNPC : MonoBehaviour, ICarGame {
    public AudioClip SoundBeep;
    public AudioClip SoundTrain;

    public Transform CarShadow;

    public SendCarType CarType;
    private Vector3 shadowDir = new Vector3(-0.2f, 0f, 0f);

    private bool isFirstCollision = false;
    private SWS.splineMove carMove;
    // Use this for initialization
    void Start () {
        carMove = GetComponent<SWS.splineMove>();
    }
	
	// Update is called once per frame
	void Update () {
        // The offset is in world space, so the shadow stays 0.2 units to the left whatever the
        // car's rotation.
        CarShadow.position = transform.position + shadowDir;
        // Reaching the last index ends the path; with 5 waypoints, that is index 4.
        if (carMove.currentPoint == carMove.waypoints.Length - 1)
        {
            Destroy(gameObject);
        }
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (!isFirstCollision)
        {
            // The component is also fetched here in case Start has not set it yet.
            if(carMove == null)
                carMove = GetComponent<SWS.splineMove>();
            carMove.Stop();
            carMove.enabled = false;

            // Turns the heading into a velocity whose length is speed. At z = 90 degrees, cos is 0
            // and sin is 1, giving (0, speed). Trains get no velocity.
            if(CarType != SendCarType.Train)
                GetComponent<Rigidbody2D>().velocity = new Vector2(Mathf.Cos(transform.rotation.eulerAngles.z * Mathf.Deg2Rad) * carMove.speed, Mathf.Sin(transform.rotation.eulerAngles.z * Mathf.Deg2Rad) * carMove.speed);
           
            isFirstCollision = true;
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The trigger's parent must have a CarPlayer; no sound plays while it is paused. Cars
        // beep, every other type plays the train clip.
        if (collision.name == "CarBeepRange" && !collision.transform.parent.GetComponent<CarPlayer>().IsPause)
        {
            Debug.Log("Trigger NPC。。。" + collision.name);
            if (CarType == SendCarType.Car)
                AudioPlayerManager.Instance.PlaySoundEffectClip(SoundBeep);
            else
                AudioPlayerManager.Instance.PlaySoundEffectClip(SoundTrain);
        }
    }

    public void Clear()
    {

    }
}
