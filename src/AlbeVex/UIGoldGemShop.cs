/*
 * A UIBase panel that hides its item template on start, runs InitUI and begins hidden to the
 * right. ResetShop takes a currency type but does nothing.
 */
using DG.Tweening.Plugins.Core.PathCore;
using OnePF;
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UIGoldGemShop : UIBase
    {
        public GameObject listview;
        public GameObject itemModule;

        // Use this for initialization
        void Start()
        {
            itemModule.SetActive(false);
            InitUI();
            HideUI(HideUIDir.Right);
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void ResetShop(CurrencyType type)
        {
        }
    }
}
