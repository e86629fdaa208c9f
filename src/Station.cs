/*
 * A map stop that reacts when the car's shadow collider enters its trigger. It notifies that
 * collider's parent CarPlayer, turns off its own collider so it triggers once, and fades its
 * sprite out over 0.4 seconds. Clear undoes this by restoring the passenger, hiding the
 * destination marker, turning the collider back on and making the sprite opaque.
 */
using UnityEngine;
using DG.Tweening;

public class Station : MonoBehaviour, ICarGame
{
    public StopStationType StationType;

    public Passenger InPassenger;

    public Transform DestPoint;
    public PointDirection PointOrient;

    public Transform WayPoint;


    public Vector3 GetStationPoint()
    {
        // Uses the world-space center of the box collider's bounds, not the transform position.
        return GetComponent<BoxCollider2D>().bounds.center;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Clear()
    {
        if(InPassenger!=null)
        {
            InPassenger.gameObject.SetActive(true);
            InPassenger.transform.SetParent(transform);
            InPassenger.Clear();
        }

        if (DestPoint != null)
        {
           DestPoint.gameObject.SetActive(false);
        }

        GetComponent<BoxCollider2D>().enabled = true ;

        SpriteRenderer renderer = GetComponent<SpriteRenderer>();
        renderer.enabled = true;
        renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, 1f);

    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only a collider named Car_Shadow counts, and its parent must carry a CarPlayer.
        if(collision.name=="Car_Shadow")
        {
            Debug.Log("Station TriggerEnter:" + collision.name + " " + collision.GetType().ToString());
            collision.transform.parent.GetComponent<CarPlayer>().OnStationCollider(this);
            GetComponent<BoxCollider2D>().enabled = false;
            SpriteRenderer renderer = GetComponent<SpriteRenderer>();
            renderer.DOColor(new Color(renderer.color.r, renderer.color.g, renderer.color.b, 0f), 0.4f);
        }
    }
}
