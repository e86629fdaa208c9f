/*
 * Builds the level list at start. It empties the container, then adds one button for each
 * build-settings scene from index 1 on, labelled "Level" plus the index. A click sets the level in
 * GameDataCenter, loads it through Root and hides the list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelSelectUI : MonoBehaviour
{
    public Transform ListContainer;
    public Transform ListItemTemplete;

    public GameRoot Root;

    private int needLoadSceneIndex;

    // Start is called before the first frame update
    void Start()
    {
        foreach (Transform child in ListContainer)
        {
            Destroy(child.gameObject);
        }

        // Index 0 is skipped, so with 5 scenes the buttons run from Level1 to Level4.
        for (int i = 1; i < SceneManager.sceneCountInBuildSettings; ++i)
        {
            Transform child = Instantiate(ListItemTemplete, ListContainer);
            string levelName = "Level" + i;
            child.GetComponentInChildren<Text>().text = levelName;
            // buildInd copies i so that each listener keeps its own level index.
            int buildInd = i;
            child.GetComponent<Button>().onClick.AddListener(() =>
            {
                GameDataCenter.Instance.GoToLevel(buildInd);
                Root.LoadGameLevel(buildInd);
                gameObject.SetActive(false);
            });
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
