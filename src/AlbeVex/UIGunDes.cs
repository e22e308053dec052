/*
 * Shows one gun attribute row: its name, its current value, the gain up to a second value, and two
 * fill bars scaled by the second value's maxvalue.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UIGunDes : MonoBehaviour
    {
        public Image maxpic;
        public Image minpic;

        public Text desname;
        public Text currectvalue;
        public Text addvalue;

        /// <summary>
        /// Each widget is optional. Example: max valuef 8, maxvalue 10 and min valuef 5 give bars
        /// of 0.8 and 0.5 and the text "+3.00".
        /// </summary>
        public void SetGunDes(GunDes mingundes,GunDes maxgundes)
        {
            if (desname != null)
            {
                desname.text = mingundes.name;
            }
            if (maxpic != null)
            {
                maxpic.fillAmount = maxgundes.valuef / maxgundes.maxvalue;
            }
            if (minpic != null)
            {
                minpic.fillAmount = mingundes.valuef / maxgundes.maxvalue;
            }
            if (currectvalue != null)
            {
                currectvalue.text = mingundes.valuestr;
            }
            if (addvalue != null)
            {
                addvalue.text = "+" + (maxgundes.valuef - mingundes.valuef).ToString("f2");
            }

        }

        /// <summary>
        /// 0 gives red, 1 green and 2 white; any other n keeps the current colour.
        /// </summary>
        public void SetColor(int n)
        {
            if(n == 0)
            {
                currectvalue.color = Color.red;
            }
            if(n == 1)
            {
                currectvalue.color = Color.green;
            }
            if(n == 2)
            {
                currectvalue.color = new Color(1, 1, 1, 1);
            }
        }

    }
}
