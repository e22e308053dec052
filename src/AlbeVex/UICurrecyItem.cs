/*
 * Shows a currency icon and its count as "X" plus the number.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UICurrecyItem : MonoBehaviour
    {
        public Image icon;
        public Text str;
        public void SetCurrecyData(CurrencyType ctype,int count){
            // The enum value minus one indexes currecyobjs, so value 1 reads element 0.
            icon.sprite = LootConfig.GetIns().currecyobjs[(int)(ctype-1)].GetComponent<AutoRewardBase>().icon;
            str.text = "X"+count;
        }
    }
}
