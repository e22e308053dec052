/*
 * A debug panel that exists only in the Windows editor. It slides in and out, shows the hero's
 * speed, raises or lowers the player level, and steps through guns and skills to equip or preview
 * them.
 */
using AlbeVex;
using GameInput;
using UnityEngine;
using UnityEngine.UI;
public class UITestManager : MonoBehaviour
{
    public Image gunpic;
    public Image skillpic;
    public Text actorspeed;
    public VirtualJoy movejoy;
    Vector2 basepos;

    int gunindex;
    int skillindex;

    bool isshow = true;
    /// <summary>
    /// On any other platform the panel destroys itself, so none of its buttons exist in builds.
    /// </summary>
    private void Start()
    {
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            Destroy(gameObject);
            return;
        }
        // isshow starts true and ShowHide flips it, so the panel begins hidden, moved left by its
        // own width from its layout position.
        isshow = true;
        basepos = GetComponent<RectTransform>().anchoredPosition;
        ShowHide();
        gunindex = 0;
        ResetGunPic();
        skillindex = 1;
        ResetSkillPic();
    }

    public void ShowHide()
    {
        if (isshow)
        {
            isshow = false;
        }
        else
        {
            isshow = true;
        }
        if (isshow)
        {
            GetComponent<RectTransform>().anchoredPosition = basepos;
        }
        else
        {
            GetComponent<RectTransform>().anchoredPosition = basepos + new Vector2(-GetComponent<RectTransform>().sizeDelta.x, 0);
        }
    }
    private void Update()
    {
        Hero actor = AutoGameControl.GetIns().currectHero;
        if (actor != null)
        {
            Vector3 spd = actor.GetComponent<Rigidbody>().velocity;
            spd.y = 0;
            // Shows horizontal speed to two decimals, followed by the full velocity vector,
            // including y.
            actorspeed.text = spd.magnitude.ToString("f2") + actor.GetComponent<Rigidbody>().velocity;
        }
    }

    /// <summary>
    /// The level is kept between 0 and 99. The hero's LevelUp and the bar refresh still run when
    /// the level is already at a limit.
    /// </summary>
    public void AddPlayerLevel()
    {
        int playerLevel = GameManager.GetGameManager().GetPlayerLevel();
        if (playerLevel < 99)
        {
            playerLevel++;
        }
        GameManager.GetGameManager().SetPlayerLevel(playerLevel);
        AutoGameControl.GetIns().currectHero.LevelUp();
        AutoGameControl.GetIns().uigame.heroBar.RefreshExpLevel();
    }
    /// <summary>
    /// Lowering the level also goes through the hero's LevelUp, the same as raising it.
    /// </summary>
    public void DecPlayerLevel()
    {
        int playerLevel = GameManager.GetGameManager().GetPlayerLevel();
        if (playerLevel > 0)
        {
            playerLevel--;
        }
        GameManager.GetGameManager().SetPlayerLevel(playerLevel);
        AutoGameControl.GetIns().currectHero.LevelUp();
        AutoGameControl.GetIns().uigame.heroBar.RefreshExpLevel();
    }

    private void ResetGunPic()
    {
        gunpic.sprite = null;
    }

    private void ResetSkillPic()
    {
        skillpic.sprite = SkillConfig.GetIns().skillList[skillindex].GetComponent<SkillBase>().icon;
    }
    public void ChangeGunPic(bool isadd)
    {
        if (isadd)
        {
            gunindex++;
        }
        else
        {
            gunindex--;
        }
        // Clamped to the gun list, so ChangeGun reads a valid entry; with 5 guns, stepping past
        // the last one stays at index 4.
        if (gunindex < 0)
        {
            gunindex = 0;
        }
        if (gunindex >= GunManager.GetIns().GetGunList().Count)
        {
            gunindex = GunManager.GetIns().GetGunList().Count - 1;
        }
        ResetGunPic();
    }
    /// <summary>
    /// Skill indexes start at 1 and stay below the list length, so skillList[0] is never shown
    /// here.
    /// </summary>
    public void ChangeSkillPic(bool isadd)
    {
        if (isadd)
        {
            skillindex++;
        }
        else
        {
            skillindex--;
        }
        if (skillindex < 1)
        {
            skillindex = 1;
        }
        if (skillindex >= SkillConfig.GetIns().skillList.Length)
        {
            skillindex = SkillConfig.GetIns().skillList.Length - 1;
        }
        ResetSkillPic();
    }

    /// <summary>
    /// Equips the gun at the index chosen with ChangeGunPic on the current hero.
    /// </summary>
    public void ChangeGun()
    {
        GunData gd = GunManager.GetIns().GetGunList()[gunindex];

        AutoGameControl.GetIns().currectHero.GetComponent<Hero>().TestChangeWeapon(gd);
    }
}
