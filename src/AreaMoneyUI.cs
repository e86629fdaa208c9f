using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a money amount as a plain integer.
/// </summary>
public class AreaMoneyUI : MonoBehaviour
{
    public Text TxtMoney;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnMoneyChange(int m)
    {
        TxtMoney.text = m.ToString();
    }
}
