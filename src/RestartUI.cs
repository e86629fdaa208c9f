/*
 * Fills the restart screen with the current level, its city name, and the level after that city's
 * EndLevel. A red dot shows when GameDataCenter.CanBuyCar is true.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RestartUI : UIBase
{
    public Text TxtLevel;
    public Text TxtCityName;
    public Text TxtNextLevel;

    public GameObject RedDot;


    public override void ShowUI()
    {
        base.ShowUI();

        updateLevelInfo();

        RedDot.SetActive( GameDataCenter.Instance.CanBuyCar());
    }


    private void updateLevelInfo()
    {
        // The texts are blanked first, so a null city leaves them empty instead of showing old
        // values. An EndLevel of 10 shows level 11.
        clearUI();

        CityInfo city= GameDataCenter.Instance.GetCityInfo(GameDataCenter.Instance.CurLevel);
        if (city != null)
        {
            TxtLevel.text = "第" + GameDataCenter.Instance.CurLevel + "关";
            TxtCityName.text = city.Name;
            TxtNextLevel.text = " 第" + (city.EndLevel + 1) + "关";
        }
    }

    private void clearUI()
    {
        TxtLevel.text = "";
        TxtCityName.text = "";
        TxtNextLevel.text = "";
    }
}
