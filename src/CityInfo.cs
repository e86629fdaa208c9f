using UnityEngine;

/// <summary>
/// A city covers the level range from StartLevel to EndLevel.
/// </summary>
public class CityInfo
{
    public int Id;
    public string Name;
    /// <summary>
    /// 起点
    /// </summary>
    public int StartLevel;
    /// <summary>
    /// 终点
    /// </summary>
    public int EndLevel;

}
