/*
 * Shifts a location's label at start so it sits beside its icon, with top-left or top-right
 * alignment chosen by TxtAlign.
 */
using TMPro;
using UnityEngine;

public class Location : MonoBehaviour {

    public SpriteRenderer Icon;
    public TextMeshPro TxtLocation;
    public LocationAlign TxtAlign;


    void Start() {
        // Half the spare width: a 4-unit text box beside a 1-unit icon gives 1.5.
        float bias = (TxtLocation.rectTransform.sizeDelta.x - Icon.bounds.size.x)*0.5f;
        if(TxtAlign ==  LocationAlign.Left) {
            TxtLocation.alignment = TextAlignmentOptions.TopLeft;
            TxtLocation.transform.position += new Vector3(bias, 0, 0);
        }
        if(TxtAlign == LocationAlign.Right) {
            TxtLocation.alignment = TextAlignmentOptions.TopRight;
            TxtLocation.transform.position -= new Vector3(bias, 0, 0);
        }


    }
    void Update() {
        
    }
}
