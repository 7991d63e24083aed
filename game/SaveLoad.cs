/*
 * Turns saved progress into one '&'-separated token string and back again. CreateSaveString writes
 * label/value pairs for Cash, Shield, AnyUnit and OtherSaveChanges. It also writes an Upg section
 * of held upgrade indices and a Mis section of (id, Mission, WaveMax) triples, each section closed
 * by "End". ApplyLoadString first wipes upgrade and mission keys, then walks the tokens, writes
 * through SaveWrapper and saves once at the end. CountSaveData reads the same format into a
 * summary array without writing anything.
 */
using UnityEngine;

using System;
using UnityScript.Lang;

[Serializable]
public class SaveLoad : MonoBehaviour  
{
[NonSerialized]
public static bool changed;
[NonSerialized]
private static int missionsNum = 36;
[NonSerialized]
private static int upgradesNum = 500;

public static string CreateSaveString()
 {
// Each label token is followed by its value token; both parsers consume the token after a matched
// label.
string s = "Cash"+"&";
s+=SaveWrapper.GetInt("Cash")+"&";

s+="Upg"+"&";
int i;
// An upgrade counts as held when its key exists, so only the index is written; ApplyLoadString
// restores each one with value 1.
for (i =0; i<upgradesNum;i++)
	if(SaveWrapper.HasKey("Upgrade"+i))
		s+=i+"&";
s+="End"+"&";

s+="Mis"+"&";
// Refreshes the shared static count so this loop and ClearUpgradesAndMissions cover the current
// mission list.
missionsNum=MissionManager.GetMissionsNum();
// Each index is probed in five bands 1000 apart; for example i=3 checks ids 3, 1003, 2003, 3003
// and 4003, and only ids with a Mission key add a triple.
for (i =0; i<missionsNum; i++)
	{
		s+=CreateSaveMissionString(i);
		s+=CreateSaveMissionString(i+1000);
		s+=CreateSaveMissionString(i+2000);
		s+=CreateSaveMissionString(i+3000);
		s+=CreateSaveMissionString(i+4000);
	}
s+="End"+"&";

s+="Shield"+"&";
s+=SaveWrapper.GetInt("Shield")+"&";
s+="AnyUnit"+"&";
s+=SaveWrapper.GetInt("AnyUnit")+"&";

s+="OtherSaveChanges"+"&";
s+=SaveWrapper.GetInt("OtherSaveChanges")+"&";

if (Debug.isDebugBuild) Debug.Log(s);
return s;
}

/// <summary>
/// Deletes Upgrade keys below upgradesNum and Mission/WaveMax keys in all five bands, so a load
/// replaces these entries instead of merging them; Cash, Shield and AnyUnit are only overwritten
/// when their labels appear.
/// </summary>
public static void ClearUpgradesAndMissions()
{
	int i;
	for (i =0; i<upgradesNum;i++)
		if(SaveWrapper.HasKey("Upgrade"+i))
			SaveWrapper.DeleteKey("Upgrade"+i);
		
		
	missionsNum=MissionManager.GetMissionsNum();
	for (i=0; i<missionsNum; i++)
		{
		int missionId =i;
			if(SaveWrapper.HasKey("Mission"+missionId))
				SaveWrapper.DeleteKey("Mission"+missionId);
			if(SaveWrapper.HasKey("WaveMax"+missionId))
				SaveWrapper.DeleteKey("WaveMax"+missionId);
		missionId = i+1000;
			if(SaveWrapper.HasKey("Mission"+missionId))
				SaveWrapper.DeleteKey("Mission"+missionId);
			if(SaveWrapper.HasKey("WaveMax"+missionId))
				SaveWrapper.DeleteKey("WaveMax"+missionId);
		missionId = i+2000;
			if(SaveWrapper.HasKey("Mission"+missionId))
				SaveWrapper.DeleteKey("Mission"+missionId);
			if(SaveWrapper.HasKey("WaveMax"+missionId))
				SaveWrapper.DeleteKey("WaveMax"+missionId);	
		missionId = i+3000;
			if(SaveWrapper.HasKey("Mission"+missionId))
				SaveWrapper.DeleteKey("Mission"+missionId);
			if(SaveWrapper.HasKey("WaveMax"+missionId))
				SaveWrapper.DeleteKey("WaveMax"+missionId);
		missionId = i+4000;
			if(SaveWrapper.HasKey("Mission"+missionId))
				SaveWrapper.DeleteKey("Mission"+missionId);
			if(SaveWrapper.HasKey("WaveMax"+missionId))
				SaveWrapper.DeleteKey("WaveMax"+missionId);
		}
}

/// <summary>
/// Example: id 1002 with Mission 3 and WaveMax 15 gives "1002&amp;3&amp;15&amp;"; with no Mission
/// key nothing is written, even if WaveMax exists.
/// </summary>
public static string CreateSaveMissionString(int k)
{
	if (SaveWrapper.HasKey("Mission"+k))
	return k+"&"+SaveWrapper.GetInt("Mission"+k)+"&"+SaveWrapper.GetInt("WaveMax"+k)+"&";
	else return "";
}


public static void ApplyLoadString(string loadString)
{
	// The trailing '&' leaves a final empty token, which matches no label and is skipped.
	string[] spl = loadString.Split("&"[0]);
	
	ClearUpgradesAndMissions();

int lvl = 0;

for (int i =0; i<spl.Length; i++)
{
string s = spl[i];

// On a label, i is advanced onto the value, and the loop's own i++ then steps past it.
if (s=="Cash")
 {
 	i++;
 	lvl = UnityBuiltins.parseInt(spl[i]);
 	SaveWrapper.SetInt("Cash",lvl);
 }
else
if (s=="Shield")
 {
 	i++;
 	lvl = UnityBuiltins.parseInt(spl[i]);
 	SaveWrapper.SetInt("Shield",lvl);
 	// Each loaded Shield or AnyUnit label adds one to the stored OtherSaveChanges; the
 	// OtherSaveChanges value in the string is not applied here.
 	SaveWrapper.SetInt("OtherSaveChanges", SaveWrapper.GetInt("OtherSaveChanges")+1);
 }
else
if (s=="AnyUnit")
 {
 	i++;
 	lvl = UnityBuiltins.parseInt(spl[i]);
 	SaveWrapper.SetInt("AnyUnit",lvl);
 	SaveWrapper.SetInt("OtherSaveChanges", SaveWrapper.GetInt("OtherSaveChanges")+1);
 }

else
if (s=="Upg")
 {
 i++;
  while (spl[i]!="End")
   {
     lvl = UnityBuiltins.parseInt(spl[i]);
	 SaveWrapper.SetInt("Upgrade"+lvl, 1);
	 i++;
   }
 }
 else
if (s=="Mis")
 {
 i++;
  // Consumes three tokens per entry and stops with i on "End", which the for loop then skips.
  while (spl[i]!="End")
   {
     lvl = UnityBuiltins.parseInt(spl[i]);
     i++;
     int lvl2 = UnityBuiltins.parseInt(spl[i]);
	 SaveWrapper.SetInt("Mission"+lvl, lvl2);
	 i++;
     lvl2 = UnityBuiltins.parseInt(spl[i]);
	 SaveWrapper.SetInt("WaveMax"+lvl, lvl2);
	 i++;
   }
 }
 
}

SaveWrapper.Save();

} 

/// <summary>
/// Fills dataArr as follows: [0] cash, [1] upgrade count, [2] mission entries, [3] summed stars,
/// [4] summed Mission values, and [5] OtherSaveChanges only when the array is longer than 5. Slots
/// 1 to 4 are added to, so a fresh count needs them zeroed.
/// </summary>
public static void CountSaveData(string loadString, int[] dataArr)
{
string[] spl = loadString.Split("&"[0]);

int lvl = 0;

for (int i =0; i<spl.Length; i++)
{
string s = spl[i];

if (s=="Cash")
 {
 	i++;
 	dataArr[0] = UnityBuiltins.parseInt(spl[i]);
 }
else
if (s=="OtherSaveChanges")
 {
 	i++;
 	if (dataArr.Length>5)
 	dataArr[5] = UnityBuiltins.parseInt(spl[i]);
 }
else
if (s=="Upg")
 {
 i++;
  while (spl[i]!="End")
   {
	 dataArr[1]++;
	 i++;
   }
 }
 else
if (s=="Mis")
 {
 i++;
  while (spl[i]!="End")
   {
     dataArr[2]++;
     lvl = UnityBuiltins.parseInt(spl[i]);
     i++;
	 dataArr[4] += UnityBuiltins.parseInt(spl[i]);
	 i++;
	 // Stars come from MissionManager using the mission id and its WaveMax token.
	 dataArr[3] += MissionManager.GetStars(lvl, UnityBuiltins.parseInt(spl[i])) ;
	 i++;
   }
 }
 
}
}

}
