/*
 * A start or end line that reports the player's car to CarPlayer when a collider named "Car"
 * enters. Any trigger entry fades and enlarges the road text; Clear restores it.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StartEndLine : MonoBehaviour, ICarGame {
    public LineType LType;
    public TextMeshPro RoadText;

    void Start() {

    }

    void Update() {
        
    }

    public void Clear() {
        RoadText.rectTransform.localScale = Vector3.one;
        RoadText.DOFade(1, 0.1f);

    }

    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.name == "Car") {
            Debug.Log("Line TriggerEnter:" + collision.name+" "+ collision.GetType().ToString());
            // The "Car" collider's parent carries the CarPlayer.
            collision.transform.parent.GetComponent<CarPlayer>().OnLineCollider(this);
        }
        //Tips 消失
        RoadText.DOFade(0, 0.5f);
        RoadText.rectTransform.DOScale(new Vector3(2, 2, 2), 0.5f);
    }
}
