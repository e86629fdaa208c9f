using UnityEngine;
using UnityEngine.UI;

public class ToastUI : MonoBehaviour
{
    public Text TxtContent;
    Vector3 endPos;
    Vector3 startPos;
    Animator anim;
    // Start is called before the first frame update
    void Start()
    {
    }

    public void Init()
    {
        endPos = transform.position;
        startPos = endPos - new Vector3(0, 1, 0);
        anim = GetComponent<Animator>();
        // Normalized time 1 is the last frame, so the toast starts hidden.
        anim.Play("ToastAnim", 0, 1.0f);
    }


    // Update is called once per frame
    void Update()
    {

    }

    public void ShowToastText(string msg)
    {
        Debug.Log("Toast:" + msg);
        TxtContent.text = msg;
        // Restarting from 0 lets a new message cut off a running toast.
        anim.Play("ToastAnim", 0, 0);
    }
}
