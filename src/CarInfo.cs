/*
 * Holds one car's catalogue data and unlock state. Counting video plays up to VideoUnlockCount
 * unlocks the car.
 */
using System;

public class CarInfo
{
    public uint Id;
    public string Name;
    public string Path;
    public bool IsUnlock;
    public int PageNum;
    public uint Price;
    public UnlockCondition UnlockType;

    public uint VideoUnlockCount = 4;
    private uint videoPlayCount;

    /// <summary>
    /// Values above VideoUnlockCount are clamped to it. With the default 4, assigning 6 stores 4
    /// and sets IsUnlock. Lower counts never clear IsUnlock.
    /// </summary>
    public uint VideoPlayCount { 
        get => videoPlayCount;
        set { 
            videoPlayCount = value;
            if (videoPlayCount > VideoUnlockCount)
            {
                videoPlayCount = VideoUnlockCount;
            }
            if (videoPlayCount <0)
            {
                videoPlayCount = 0;
            }
            if (videoPlayCount == VideoUnlockCount)
            {
                IsUnlock = true;
            }
        } 
    }

    public override string ToString()
    {
        return "Id=" + Id + " Page=" + PageNum + " Type=" + UnlockType + " IsUnlock=" + IsUnlock+" Price=" + Price;
    }
}
