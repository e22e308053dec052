/*
 * Builds a vertical list of tiles for the guns GunManager reports as unlocked and unequipped, and
 * rebuilds it each time the panel is enabled. Each tile calls back into GunItemClick, which stores
 * the chosen gun, moves the marker image onto the tile and fills the name label, the left preview
 * tile and the attribute rows. SetInfo supplies the calling page before ChooseGunClick sends that
 * page the chosen GunData as OnChooseGun1 and closes the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UIChooseGun1 : MonoBehaviour
    {
	public GameObject content;
	public UIChooseGunItem gunitem;
	public Image indexpic;
	public UIChooseGunItem chooseLeftGunItem;
	public UIGunDes[] gundeslistleft;			//gun attribute
	public Text unequipgunname;

	/// <summary>
	/// Fetched once in Start, so later reopenings rebuild the tiles from this same list.
	/// </summary>
	private List<GunData> gdata;
	private List<UIChooseGunItem> gunlist;
	private GunData m_gd;
	private LayoutGroup layout;
	private GameObject m_callpage;
	
        // Use this for initialization
        void Awake ()
        {
	    layout = gunitem.transform.parent.GetComponent<LayoutGroup>();
	    gunlist = new List<UIChooseGunItem>();
        }

	void Start()
	{
	    gdata = GunManager.GetIns().GetUnlockAndUnEquipGunList();
	    if(gdata.Count > 0)
	    {
		m_gd = gdata[0];
	    }
	}
	
	void Update ()
        {
        }

        private void OnEnable()
        {
	    StartCoroutine(LoadAllGun());
	}

	IEnumerator LoadAllGun()
	{
	    //hide the template item
	    content.transform.GetChild(0).gameObject.SetActive(false);
	    // On the first enable OnEnable runs before Start, so waiting a frame lets Start fill gdata
	    // before the loop reads it.
	    yield return null;
	    
	    // Tiles from a previous opening are destroyed first, so reopening never duplicates them;
	    // the marker comes off them first, so it is not destroyed with them.
	    indexpic.transform.parent = transform;
	    for(int i=0; i<gunlist.Count; i++)
	    {
		GameObject.Destroy(gunlist[i].gameObject);
	    }
	    gunlist.Clear();
	    for(int i=0; i<gdata.Count; i++)
	    {
		UIChooseGunItem item = GameObject.Instantiate<UIChooseGunItem>(gunitem, content.transform, false);
		item.transform.parent = content.transform;
		item.gameObject.SetActive(true);
		item.SetInfor(gdata[i], gameObject);
		gunlist.Add(item);
	    }
	    // Recomputes the layout so the content height can be set to its preferred height, and the
	    // scroll area then fits every tile.
	    layout.CalculateLayoutInputHorizontal();
	    layout.CalculateLayoutInputVertical();
	    layout.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Vertical, layout.preferredHeight);
	    // Waits a frame so the tiles have their layout positions before the first one is selected.
	    yield return null;
	    if(gunlist.Count > 0)
	    {
		this.GunItemClick(gunlist[0]);

	    }
	    else
	    {
		this.indexpic.gameObject.SetActive(false);
		unequipgunname.text = string.Empty;
	    }
	}

	public void SetInfo(GameObject go)
	{
	    this.m_callpage = go;
	}

	public void GunItemClick(UIChooseGunItem gitem)
	{
	    this.m_gd = gitem.m_gd;
	    indexpic.gameObject.SetActive(true);
	    indexpic.transform.parent = gitem.transform;
	    // A zero anchored position puts the marker at its anchors inside the tile it was just
	    // moved under.
	    indexpic.GetComponent<RectTransform>().anchoredPosition = new Vector2();
	    unequipgunname.text = TextConfig.GetIns().GetText(m_gd.GunNameID);
	    chooseLeftGunItem.SetInfor(m_gd, this.gameObject);
	    SetGunAttribute(m_gd, gundeslistleft);
	}


	public void SetGunAttribute(GunData gundata, UIGunDes[] gundeslist)
	{
	    GunAttribute gattr = gundata.GetGunObj().GetComponent<GunAttribute>();
	    //gun damage
	    GunDes attackdes = new GunDes();
	    attackdes.name =TextConfig.GetIns().GetText(376);
	    attackdes.valuef = gundata.GunAttack;
	    attackdes.valuestr = attackdes.valuef.ToString("f2");
	    // Damage passes the same value as both the current and the maximum.
	    gundeslist[0].SetGunDes(attackdes, attackdes);
	    
	    List<GunDes> maxlist = gattr.GetGunAttibuteList(gundata.MaxStars);
	    List<GunDes> curlist = gattr.GetGunAttibuteList(gundata.gunStarsLevel);
	    // Slot 0 holds damage; slot i shows attribute i-1, and slots beyond the attribute count
	    // are hidden, until a gun with more attributes shows them again.
	    for(int i=1; i<gundeslist.Length; i++)
	    {
		// With three attributes and five slots, slots 1 to 3 show attributes 0 to 2 and slot 4 is
		// hidden.
		if(i < maxlist.Count + 1)
		{
		    gundeslist[i].gameObject.SetActive(true);
		    gundeslist[i].SetGunDes(curlist[i-1], maxlist[i-1]);
		}
		else
		{
		    gundeslist[i].gameObject.SetActive(false);
		}
	    }
	}

	public void CloseUI()
	{
	    AutoGameControl.GetIns().uigame.RemoveUI(this.gameObject);
	    if(m_callpage != null)
	    {
		m_callpage.SendMessage("RefreshUI");
	    }
	}

	public void ChooseGunClick()
	{
	    // The list is fetched again here, so confirming does nothing once no unlocked, unequipped
	    // gun remains.
	    if(GunManager.GetIns().GetUnlockAndUnEquipGunList().Count > 0)
	    {
		m_callpage.SendMessage("OnChooseGun1", m_gd);
		this.CloseUI();
	    }
	}
    }
}
