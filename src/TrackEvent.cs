/*
 * Two analytics helpers. TrackEvent holds named event strings as static fields. UmengTrack assigns
 * numbers to tracked events, and Track sends one event with its parameters. On Android it packs
 * the id and the six parameters, all as strings, into a JSON array and passes the array's text to
 * the static TrackEvent method of the Java class. In the Windows editor it returns at once, and on
 * other platforms it only logs.
 */
using UnityEngine;
using SimpleJSON;

public class TrackEvent{
	public static string UpgradeTalent=  "Upgrade_Talent";
	public static string UpgradeGun =  "Upgrade_Gun";
	public static string EquipGun =  "Equip_Gun";
	public static string SwapGun =  "Swap_Gun";
	public static string GetGun  =  "Get_Gun";
	public static string SellGun = "Sell_Gun";
	public static string StartLevel=  "Start_Level";
	public static string ClearLevel =  "Clear_Level";
	public static string FaildLevel=  "Faild_Level";
	public static string ChooseActor= "Choose_Actor";
	public static string TryActor="Try_Actor";
	public static string BuyActor=  "Buy_Actor";
	public static string  UsingSkill= "Use_Skill";
	public static string LevelScore="Level_Score";
	public static string WatchVideo  =  "Watch_Video";
	public static string Lottery="Lottery";
	public static string RefreshShop= "Refresh_Shop";

	public static string GetGold="Get_Gold";
	public static string GetGem="Get_Gem";
	public static string UseGold="Use_Gold";
	public static string UseGem="Use_Gem";

}

public class UmengTrack 
{ 
	/// <summary>
	/// The numeric value is what gets sent: PlayerLevel through RefreshShop are 1 to 13, currency
	/// ids are 50, 51, 60 and 61, and UseSkill through TryHero are 100 to 104. Reordering or
	/// renumbering changes the reported ids.
	/// </summary>
	public enum TRACK_ID
	{
		PlayerLevel=1,
		Level,
		LevelScore,
		GetGun,
		SellGun,
		UpgradeGun,
		UpgradeTelent,
		TutorialStep,
		WatchVedio,
		Lottery,
		BuyHero,
		ChallengeLevel,
		RefreshShop,
		GetGold=50,
		GetGem=51,
		UseGold=60,
		UseGem=61,

		UseSkill=100,
		EquepGun,
		SwapGun,
		ChooseHero,
		TryHero
	};
	
	public static string ANDROID_CLASS = "org.TrackHelper";
	public static string TRACK_EVENT = "TrackEvent";
	

	static public void Track(TRACK_ID id, int ipara1, int ipara2, string spara1, string spara2, float fpara1, float fpara2)
	{
		if (Application.platform == RuntimePlatform.WindowsEditor)
		        return;
		Debug.Log ("CallAndroid track:"+TRACK_EVENT);
		if (Application.platform == RuntimePlatform.Android) {
			// The using block releases the Java class reference after the call.
			using (AndroidJavaClass jc = new AndroidJavaClass(ANDROID_CLASS)) {
				
				// The receiver reads by position, e.g. a cleared level "1-1" is sent as
				// ["2","2","0","1-1","","0","0"].
				JSONArray ja=new JSONArray();
				ja[0]=string.Empty+(int)id;
				ja[1]=string.Empty+ipara1;
				ja[2]=string.Empty+ipara2;
				ja[3]=spara1;
				ja[4]=spara2;
				ja[5]=string.Empty+fpara1;
				ja[6]=string.Empty+fpara2;
				
				jc.CallStatic(TRACK_EVENT,
				              ja.ToString());
			}
		}
	}
}
