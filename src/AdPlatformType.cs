/// <summary>
/// The ad platform picked by GameSetting.xml's AdPlatform (0, 1, 2). CHM is the same build without
/// ads as None: the ad buttons hide and the third garage page is sold for money.
/// </summary>
public enum AdPlatformType
{
    None = 0,
    Admob = 1,
    Lorbetra = 2,
    CHM = None
}
