/*
 * Global static settings: chosen ad platform and vibration switch.
 */
using UnityEngine;
public class Config
{
    public static AdPlatformType AdPlatfrom;
    public static bool IsDisableVibration = false;
}
