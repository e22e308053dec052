/*
 * Plays a one-off reward effect. Awake disables the close button, and Start clones
 * choujiang_huodeEffect under the Effect holder and destroys the clone after 2 seconds. A
 * coroutine re-enables the close button after those same 2 seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UIShopBuyEffectShow : MonoBehaviour
    {
        public Button closeBtn;
        public GameObject choujiang_huodeEffect;
        public Camera viewcamera;
        public GameObject Effect;
        void Awake()
        {
            // Disabling the Button component blocks clicks until OpenCloseBtn turns it back on.
            closeBtn.enabled = false;

        }


        void Start()
        {
            ShowEffect();
        }
        public void CloseUI()
        {
            AutoGameControl.GetIns().uigame.RemoveUI(this.gameObject);
        }

        //显示特效
        public void ShowEffect()
        {

            GameObject effect = GameObject.Instantiate(choujiang_huodeEffect, this.Effect.transform, false);
            effect.transform.parent = this.Effect.transform;
            effect.gameObject.SetActive(true);
            GameObject.Destroy(effect, 2f);
            StartCoroutine(OpenCloseBtn());
        }
        IEnumerator OpenCloseBtn()
        {
            yield return new WaitForSeconds(2f);
            closeBtn.enabled = true;
        }
    }

}
