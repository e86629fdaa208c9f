/*
 * Drives a passenger figure: its walk animation, a speech bubble that pops in and out, a tweened
 * walk to a target, and hiding while it overlaps a collider named Car_Shadow. Start records the
 * starting position and up direction, and Clear restores them on a level restart. Clear fetches
 * the Animator itself when it runs before Start.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class Passenger : MonoBehaviour {

    public Transform Dialog;

    private bool isMoving = false;
    /// <summary>
    /// Both branches restart PassengerWalk from its first frame; PlaySpeed 1 plays it and 0 holds
    /// that frame. It needs the Animator that Start fetches.
    /// </summary>
    public bool IsMoving {
        set {
            isMoving = value;
            if (isMoving) {
                anim.Play("PassengerWalk", 0, 0);
                anim.SetFloat("PlaySpeed", 1);
            } else {
                anim.Play("PassengerWalk", 0, 0);
                anim.SetFloat("PlaySpeed", 0);
            }
        }
        get {
            return isMoving;
        }
    }

    private Animator anim;
    private Vector3 originPos;
    private Vector3 originUp;
    Vector3 dialogBias = new Vector3(0, 2, 0);
    void Start() {
        anim = GetComponent<Animator>();
        originPos = transform.position;
        originUp = transform.up;
    }
    

    void Update() {
        // The bubble is kept unrotated and 2 units above the passenger each frame, whichever way
        // the passenger turns.
        Dialog.transform.rotation = new Quaternion(0, 0, 0, 1);
        Dialog.transform.position = transform.position + dialogBias;
        //对话框始终显示在Passenger 附近
    }


    /// <summary>
    /// The bubble starts at 0.01 scale, waits delay, grows to full size in 0.5 s, holds 2.2 s,
    /// shrinks to 0.1 in 0.5 s and is then hidden, so it stays up for delay plus 3.2 s.
    /// </summary>
    public void Talk(string content,float delay) {


        Dialog.GetChild(0).GetComponent<TextMeshPro>().text = content;
        Dialog.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        Dialog.gameObject.SetActive(true);
        Sequence talkSequence = DOTween.Sequence();
        talkSequence.SetAutoKill(true);
        talkSequence.AppendInterval(delay);
        talkSequence.Append(Dialog.transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.OutBounce));
        talkSequence.AppendInterval(2.2f);
        talkSequence.Append(Dialog.transform.DOScale(new Vector3(0.1f, 0.1f, 0.1f), 0.5f).SetEase(Ease.InBounce));
        talkSequence.OnComplete(() => {
            Dialog.gameObject.SetActive(false);
            
        });
        
    }

    /// <summary>
    /// Moves linearly over 2 seconds and calls callback when it arrives.
    /// </summary>
    public void WalkToTarget(Vector3 pos, OnReachTarget callback) {
        transform.DOMove(pos, 2f).SetEase(Ease.Linear).OnComplete(() => {
            callback();
        });
    }

    /// <summary>
    /// Every child except "Dialog" is expected to carry a SpriteRenderer.
    /// </summary>
    public void SetVisible(bool b) {
        foreach(Transform t in transform) {
            if (t.name != "Dialog") {
                t.GetComponent<SpriteRenderer>().enabled = b;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.name == "Car_Shadow") {
            Debug.Log("In Car....");
            SetVisible(false);
        }
    }
    private void OnTriggerExit2D(Collider2D collision) {

        if (collision.name == "Car_Shadow") {
            // A passenger parented to CarPlayer stays hidden when the shadow leaves, because it is
            // riding.
            if(transform.parent.name == "CarPlayer") {
                return;
            }
            Debug.Log("Left Car....");
            SetVisible(true);
        }
    }
    public void Clear() {
        if(anim == null) {
            anim = GetComponent<Animator>();
            originPos = transform.position;
            originUp = transform.up;
        }
        transform.position = originPos;
        transform.up = originUp;
        anim.Play("PassengerWalk", 0, 0);
        anim.SetFloat("PlaySpeed", 0);
        Dialog.gameObject.SetActive(false);
        //对话框初始化
        Dialog.transform.localScale = Vector3.one;
    }
}
