using UnityEngine;

/// <summary>
/// Singleton created on first use that turns game events into UmengTrack.Track calls, one method
/// per event. Each method maps its arguments onto Track's fixed slots: ids and names go in the
/// string slots, and levels, counts and states go in the two integer slots. The float slots are
/// always 0. The Level id is shared by level start, clear and fail, which are told apart by the
/// first integer (1, 2 and 3).
/// </summary>
public class TrackingManager : MonoBehaviour 
{
	public static TrackingManager g_ins=null;

	/// <summary>
	/// The instance is created on the first call and marked DontDestroyOnLoad, so later calls reuse
	/// it across scene loads.
	/// </summary>
	public static TrackingManager GetIns(){
		if (g_ins != null)
			return g_ins;

		GameObject go = new GameObject ("TrackingManager");

		g_ins = go.AddComponent<TrackingManager> ();
		GameObject.DontDestroyOnLoad (g_ins.gameObject);
		return g_ins;
	}

	public void PlayerLevelUp(int level){
		// The new level goes in the first integer slot and no strings are sent.
		UmengTrack.Track (UmengTrack.TRACK_ID.PlayerLevel, level,0, string.Empty, string.Empty, 0, 0);
	}

	public void BuyActor(string actorid){
		// Actor events send only the actor id, in the first string slot.
		UmengTrack.Track (UmengTrack.TRACK_ID.BuyHero, 0, 0, actorid,  string.Empty, 0, 0);
	}

	public void ChooseActor(string actorid){
		UmengTrack.Track (UmengTrack.TRACK_ID.ChooseHero, 0, 0, actorid, string.Empty, 0, 0);
	}

	public void TryActor(string actorid){
		UmengTrack.Track (UmengTrack.TRACK_ID.TryHero, 0, 0,  actorid,  string.Empty, 0, 0);
	}

	public void StartLevel(string levename){
		// 1 in the first integer marks a level start.
		UmengTrack.Track (UmengTrack.TRACK_ID.Level, 1, 0, levename,  string.Empty, 0, 0);
	}

	public void ClearLevel(string levename){
		// 2 marks a level clear.
		UmengTrack.Track (UmengTrack.TRACK_ID.Level, 2, 0, levename,  string.Empty, 0, 0);
			
	}

	public void FaildLevel(string levename){
		// 3 marks a level fail.
		UmengTrack.Track (UmengTrack.TRACK_ID.Level, 3, 0,  levename, string.Empty, 0, 0);
			
	}

	public void GetGun(string gunid,int baselevel,int gunstar,string getType){

		// All gun events share one layout: base level and star count in the integers, gun id in
		// the first string, and getType or addlevel in the second string.
		UmengTrack.Track (UmengTrack.TRACK_ID.GetGun, baselevel, gunstar, gunid, getType, 0, 0);
	}

	public void SellGun(string gunid,int baselevel,int gunstar,string addlevel){
		UmengTrack.Track (UmengTrack.TRACK_ID.SellGun, baselevel, gunstar, gunid, addlevel, 0, 0);
	}

	public void TutorialStep(string state, int step){
		// The step number goes in the integer slot and the state text in the string slot.
		UmengTrack.Track (UmengTrack.TRACK_ID.TutorialStep, step, 0, state,  string.Empty, 0, 0);
	}


	public void UpgradeTalent(string talentname,int level){
		UmengTrack.Track (UmengTrack.TRACK_ID.UpgradeTelent, level, 0, talentname,  string.Empty, 0, 0);
	}

	public void UpgradeGun(string gunid,int baselevel,int gunstar,string addlevel){
		UmengTrack.Track (UmengTrack.TRACK_ID.UpgradeGun, baselevel, gunstar, gunid, addlevel, 0, 0);
	}

	public void EquepGun(string gunid,int baselevel,int gunstar,string addlevel){
		UmengTrack.Track (UmengTrack.TRACK_ID.EquepGun, baselevel, gunstar, gunid, addlevel, 0, 0);
	}

	public void SwapGun(string gunid,int baselevel,int gunstar,string addlevel){
		UmengTrack.Track (UmengTrack.TRACK_ID.SwapGun, baselevel, gunstar, gunid, addlevel, 0, 0);
	}


	public void UseSkill(string skillname){
		UmengTrack.Track (UmengTrack.TRACK_ID.UseSkill,  0, 0,  skillname, string.Empty, 0, 0);
	}

	public void LevelScore(string levelname,int starnum){
		// The star count goes in the first integer next to the level name.
		UmengTrack.Track (UmengTrack.TRACK_ID.LevelScore, starnum, 0, levelname,  string.Empty, 0, 0);
	}
	public void ChallengeClearLevel(int level){
		UmengTrack.Track (UmengTrack.TRACK_ID.ChallengeLevel, level, 0, string.Empty, string.Empty,0,0);
	}

	public void WatchVidio(string watchType,int state){
		// The integer carries the state and the string carries the watch type.
		UmengTrack.Track (UmengTrack.TRACK_ID.WatchVedio, state,0,watchType, string.Empty, 0, 0);
	}
		
	public void Lottery(int lotteryResoult,int lotteryLevel){
		// Lottery sends both values as integers and no strings.
		UmengTrack.Track (UmengTrack.TRACK_ID.Lottery, lotteryResoult, lotteryLevel, string.Empty,  string.Empty, 0, 0);
	}
	public void RefreshShop(string freshtype){
		UmengTrack.Track (UmengTrack.TRACK_ID.RefreshShop, 0,0, freshtype, string.Empty, 0, 0);
	}


	public void GetGold(double num,string gettype){
		// The double amount is cast to int, which truncates it, e.g. 12.9 is sent as 12.
		UmengTrack.Track (UmengTrack.TRACK_ID.GetGold, (int)num,0, gettype, string.Empty, 0, 0);
	}

	public void GetGem(double num,string gettype){
		UmengTrack.Track (UmengTrack.TRACK_ID.GetGem,(int)num,0 ,gettype, string.Empty, 0, 0);
	}

	public void UseGold(double num,string ustype){
		UmengTrack.Track (UmengTrack.TRACK_ID.UseGold, (int)num,0 ,ustype, string.Empty, 0, 0);
	}

	public void UseGem(double num,string ustype){
		UmengTrack.Track (UmengTrack.TRACK_ID.UseGem, (int)num,0 ,ustype,  string.Empty, 0, 0);
	}
}
