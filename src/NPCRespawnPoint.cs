/*
 * Spawns NPC cars or trains along a route, one every SendInterval seconds from Start, as children
 * of this point. Each spawn picks a random sprite, sizes its 2D box collider from that sprite, and
 * gives its spline mover the route and speed. Clear, called by GameRoot on restart and revive,
 * destroys every spawned child.
 */
using SWS;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// 放置在NPC 行驶Route的起点
/// </summary>
public class NPCRespawnPoint : MonoBehaviour {

    public PathManager Route;
    /// <summary>
    /// Read only when Start schedules spawning, so later changes have no effect.
    /// </summary>
    public float SendInterval = 1f;
    public float SendSpeed = 10f;
    public SendCarType PointCarType;
    public CarNPC CarNPCPrefab;
    void Start() {
        // 重复产生NPC CAR
        InvokeRepeating("sendNPCCar", 0, SendInterval);
    }

    private void sendNPCCar() {
        // With ten children the oldest is destroyed before a new one is added.
        if(transform.childCount >= 10) {
            Destroy(transform.GetChild(0).gameObject);
        }
        CarNPC car = Instantiate<CarNPC>(CarNPCPrefab, transform);
        splineMove move;
        if(PointCarType == SendCarType.Car) {
            // The upper bound is exclusive: cars use IDs 101 to 115 and trains use 101 to 102.
            int ra = Random.Range(1, 16) + 100;
            Sprite carSprite = Resources.Load<Sprite>("NPCCar/Car" + ra);
            car.transform.Find("Car").GetComponent<SpriteRenderer>().sprite = carSprite;
            car.transform.Find("CarShadow").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("NPCCar/Car" + ra + "_Shadow");
            // The texture's height sets the x size and its width the y size, in world units: a
            // 200×100 texture at 100 pixels per unit gives (1, 2).
            car.GetComponent<BoxCollider2D>().size = new Vector2(carSprite.texture.height / carSprite.pixelsPerUnit, carSprite.texture.width / carSprite.pixelsPerUnit);
            car.CarType = SendCarType.Car;
        } else {
            // 火车的BoxCollider 的长宽需要调整
            int ra = Random.Range(1, 3)+100;
            Sprite carSprite = Resources.Load<Sprite>("Train/Train" + ra);
            car.transform.Find("Car").GetComponent<SpriteRenderer>().sprite = carSprite;
            car.transform.Find("CarShadow").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Train/TrainShadow");
            car.GetComponent<BoxCollider2D>().size = new Vector2(carSprite.texture.height / carSprite.pixelsPerUnit, carSprite.texture.width / carSprite.pixelsPerUnit);
            car.CarType = SendCarType.Train;
        }

        
        //未设置SpawnPath报错
        move = car.GetComponent<splineMove>();
        if (Route != null) {
            move.pathContainer = Route;
            move.speed = SendSpeed;
            // Trains move at twice SendSpeed.
            if (car.CarType == SendCarType.Train) {
                move.speed = SendSpeed * 2;
            }
        } else {
            Debug.LogError("Respawn Point No Route");
        }
    }

    public void Clear() {
        foreach (Transform t in transform) {
            Destroy(t.gameObject);
        }
    }



    void Update() {

    }



}
