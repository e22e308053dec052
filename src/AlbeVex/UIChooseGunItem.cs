/*
 * Fills one gun tile with its quality frame, icon and star row. When pressed, the tile hands
 * itself to the panel given in SetInfor by sending it GunItemClick.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UIChooseGunItem : MonoBehaviour
    {
	public Image icon;
	public Image[] stars;
	public Image equippic;
	public Sprite[] board;


	private GameObject m_uichoosegun;
	[HideInInspector]
	public GunData m_gd;
	
	// Use this for initialization
	void Start ()
        {
	    
        }
	
	// Update is called once per frame
	void Update ()
        {
        }

	public void SetInfor(GunData gdata, GameObject uichoosegun)
	{
	    m_gd = gdata;
	    m_uichoosegun = uichoosegun;
	    GetComponent<Image>().sprite = board[gdata.GunQuelty];
	    icon.sprite = gdata.GetGunObj().GetComponent<GunAttribute>().icon;
	    for(int i=0; i<stars.Length; i++)
	    {
		// With MaxStars 4, gunStarsLevel 2 and six star images, stars 0 and 1 light their child,
		// stars 2 and 3 stay dim, and stars 4 and 5 are hidden.
		if(gdata.MaxStars > i)//增加星星
		{
		    stars[i].gameObject.SetActive(true);
		    if(gdata.gunStarsLevel > i)
		    {
			stars[i].transform.GetChild(0).gameObject.SetActive(true);//选择亮星星
		    }
		    else
		    {
			stars[i].transform.GetChild(0).gameObject.SetActive(false);//选择了暗星星
		    }
		}
		else
		{
		    stars[i].gameObject.SetActive(false);
		}
	    }
	}

	public void ItemPress()
	{
	    m_uichoosegun.SendMessage("GunItemClick", this);
	}
    }
}
