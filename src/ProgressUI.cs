/*
 * Draws level progress as a row of part images between a start box and an end box, colored with a
 * finish, an in-progress or a default color. Clear rebuilds the row from GameDataCenter.TotalPart
 * and sets the level labels. InPart and FinishPart color the image at CurPart, and the line
 * methods color the boxes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ProgressUI : MonoBehaviour
{
    Color colorFinish = new Color(100.0f / 255.0f, 189 / 255.0f, 101.0f / 255.0f, 255.0f / 255.0f);
    Color colorInProgressColor = new Color(224.0f / 255.0f, 201.0f / 255.0f, 59 / 255.0f, 255 / 255);
    Color colorDefaultColor = new Color(113.0f / 255.0f, 119.0f / 255.0f, 113 / 255.0f, 255.0f / 255.0f);

    public Transform  PartCointainer;
    public Image PartTemplate;
    public Image ImgStarBox;
    public Image ImgEndBox;

    public Text TxtCurLevel;
    public Text TxtNextLevel;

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
        // The boxes reset to Unity's grey, while the part images use colorDefaultColor.
        ImgStarBox.color = Color.grey;
        ImgEndBox.color = Color.grey;

        foreach (Transform child in PartCointainer)
        {
            Destroy(child.gameObject);
        }

        // One image is made per part, and CurPart indexes these children, so CurPart must stay
        // below TotalPart.
        for (int i=0;i< GameDataCenter.Instance.TotalPart;i++)
        {
            Image image = Instantiate(PartTemplate, PartCointainer);
            image.color = colorDefaultColor;
        }

        TxtCurLevel.text = GameDataCenter.Instance.CurLevel.ToString();
        TxtNextLevel.text = GameDataCenter.Instance.NextLevel.ToString();
    }

    /// <summary>
    /// 完成一个Part
    /// </summary>
    public void FinishPart()
    {

        if(GameDataCenter.Instance.CurPart>= PartCointainer.childCount)
        {
            Debug.LogError("count error:" + GameDataCenter.Instance.CurPart);
        }
        // Only the image at CurPart changes; earlier parts keep whatever color they were last
        // given.
        PartCointainer.GetChild(GameDataCenter.Instance.CurPart).GetComponent<Image>().color = colorFinish;
    }

    public void InPart()
    {
        PartCointainer.GetChild(GameDataCenter.Instance.CurPart).GetComponent<Image>().color = colorInProgressColor;
    }

    public void PassStartLine()
    {
        ImgStarBox.color = colorFinish;
    }

    public void PassEndLine()
    {
        ImgEndBox.color= colorFinish;
    }
}
