/*
 * Plain data rows filled by GameDataCenter.LoadData from text tables and passenger resources;
 * LocationInfo prints as its level and name.
 */
using System;
using UnityEngine;

public class LocationInfo{
	public uint Id;
	public int Level;
	public string Name;
	public string IconFileName;
	public override string ToString () {
		return Level+" " + Name;
	}
}

public class PassengerInfo{
	public string Name;
	public string Path;
	public uint Id;
}

public class TalkInfo{
	public UInt32 Id;
	public string Content;
}
