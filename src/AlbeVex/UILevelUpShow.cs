/*
 * Plays the reward popup for a gun. The gun model spins into view while an effect coroutine shows
 * level text, a star row or a burst, and the close button appears only after that. Each Set* entry
 * point starts ShowGun and one or two effect coroutines in parallel, so their timings overlap
 * rather than chain. Every spawned model and effect is parented under gunanchor and moved, with
 * all its children, to the UI_hero layer. CloseUI removes the popup through AutoGameControl's
 * uigame.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace AlbeVex
{
    public class UILevelUpShow : MonoBehaviour
    {
        public GameObject effectstar;
        public Button closebtn;
        public Text addtext;
        public Transform starboard;
        public Image[] stars;
        public GameObject levelupeffect;

        public Camera viewcamera;
        public Transform gunanchor;

        private void Awake()
        {
            // The close button stays hidden until an effect coroutine finishes; addtext is only a
            // template to clone.
            closebtn.gameObject.SetActive(false);
            addtext.gameObject.SetActive(false);
            starboard.gameObject.SetActive(false);
        }

        public void CloseUI()
        {
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
        }

        public void SetBaseLevelUp(GunData gd, int startlv, int endlv)
        {
            StartCoroutine(ShowGun(gd, 0));
            StartCoroutine(ShowBaseLevelEff(startlv, endlv));
        }

        public void SetPlusLevelUp(GunData gd, int startlv, int count)
        {
            StartCoroutine(ShowGun(gd, 0));
            StartCoroutine(ShowPlusLevelUpEffect(gd, startlv, count));
        }

        public void SetUnlockGun(GunData gd)
        {
            // Unlock waits 0.5 s before the gun scales in, matching the burst from
            // ShowUnlockEffect.
            StartCoroutine(ShowGun(gd, 0.5f));
            StartCoroutine(ShowUnlockEffect());
        }

        public void SetStarLevelUp(GunData gd)
        {
            StartCoroutine(ShowGun(gd, 0));
            // The close button comes from ShowUnlockEffect after 0.5 s, before the new star
            // finishes fading in at 1.5 s.
            StartCoroutine(ShowGunStars(gd));
            StartCoroutine(ShowUnlockEffect());
        }

        IEnumerator ShowGunStars(GunData gd)
        {
            GameObject lightstar = null;
            starboard.gameObject.SetActive(true);
            // Example: MaxStars 5 and gunStarsLevel 3 light stars 0 and 1, leave star 2 lit but
            // transparent so it can fade in, show 3 and 4 empty, and hide any further slots.
            // gunStarsLevel must lie between 1 and the lower of MaxStars and stars.Length, or
            // lightstar stays null and the fade below throws.
            for (int i = 0; i < stars.Length; i++)
            {
                if (i < gd.MaxStars)
                {
                    stars[i].gameObject.SetActive(true);
                    if (i < gd.gunStarsLevel - 1)
                    {
                        stars[i].transform.GetChild(0).gameObject.SetActive(true);
                    }
                    else if (i == gd.gunStarsLevel - 1)
                    {
                        stars[i].transform.GetChild(0).gameObject.SetActive(true);
                        stars[i].transform.GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0);
                        lightstar = stars[i].transform.GetChild(0).gameObject;
                    }
                    else
                    {
                        stars[i].transform.GetChild(0).gameObject.SetActive(false);
                    }
                }
                else
                {
                    stars[i].gameObject.SetActive(false);
                }
            }
            yield return new WaitForSeconds(1.0f);
            lightstar.GetComponent<Image>().DOColor(Color.white, 0.5f);
            // The star burst is placed at the new star's world position and removed after 2 s.
            GameObject eff = Instantiate(effectstar, transform);
            eff.transform.position = lightstar.transform.position;
            Destroy(eff, 2f);
        }

        IEnumerator ShowGun(GunData gd, float delay)
        {
            yield return new WaitForSeconds(delay);
            // Passing false keeps the prefab's local values, so zeroing them below centres the gun
            // on the anchor.
            GameObject gun = Instantiate(gd.GetGunObj(), gunanchor, false);
            gun.transform.localPosition = new Vector3();
            gun.transform.localRotation = new Quaternion();
            SetEffLayer(gun, LayerMask.NameToLayer("UI_hero"));
            gun.AddComponent<RotateXYZ>().ZSpeed = 100;
            // The gun starts at zero scale and grows with OutBack, overshooting slightly before
            // settling at full size.
            gun.transform.localScale = new Vector3();
            gun.transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f).SetEase(Ease.OutBack);
        }

        IEnumerator ShowPlusLevelUpEffect(GunData gd, int startlv, int count)
        {
            yield return new WaitForSeconds(0.5f);
            // One label and burst per gained level, 0.5 s apart. Example: startlv 3 and count 2
            // show +4 then +5, and the close button appears about 1.5 s after the call.
            for (int i = 0; i < count; i++)
            {
                //show level
                Text tx = Instantiate(addtext, addtext.transform.parent, true);
                tx.gameObject.SetActive(true);
                tx.text = TextConfig.GetIns().GetText(742) + "+" + (startlv + i + 1);
                Vector2 cpos = tx.GetComponent<RectTransform>().anchoredPosition;
                cpos.y = cpos.y + 100;
                tx.GetComponent<RectTransform>().DOAnchorPos(cpos, 0.5f);
                Destroy(tx, 0.7f);
                //show effect
                GameObject eff = Instantiate(levelupeffect, gunanchor, false);
                eff.transform.localPosition = new Vector3();
                eff.transform.localRotation = new Quaternion();
                SetEffLayer(eff, LayerMask.NameToLayer("UI_hero"));
                Destroy(eff, 2f);
                yield return new WaitForSeconds(0.5f);
            }
            closebtn.gameObject.SetActive(true);
        }

        IEnumerator ShowBaseLevelEff(int startlv, int endlv)
        {
            //show level
            Text tx = Instantiate(addtext, addtext.transform.parent, true);
            tx.gameObject.SetActive(true);
            // One label for the whole range; startlv 2 and endlv 5 give the 335 text with 2, an
            // arrow, then the 335 text with 5.
            tx.text = TextConfig.GetIns().GetText(335) + ":" + startlv + " -> " + TextConfig.GetIns().GetText(335) + ":" + endlv;
            Vector2 cpos = tx.GetComponent<RectTransform>().anchoredPosition;
            cpos.y = cpos.y + 100;
            tx.GetComponent<RectTransform>().DOAnchorPos(cpos, 0.5f);
            yield return new WaitForSeconds(0.5f);
            //show effect
            GameObject eff = Instantiate(levelupeffect, gunanchor, false);
            eff.transform.localPosition = new Vector3();
            eff.transform.localRotation = new Quaternion();
            SetEffLayer(eff, LayerMask.NameToLayer("UI_hero"));
            Destroy(eff, 2f);
            closebtn.gameObject.SetActive(true);
        }

        IEnumerator ShowUnlockEffect()
        {
            yield return new WaitForSeconds(0.5f);
            GameObject eff = Instantiate(levelupeffect, gunanchor, false);
            eff.transform.localPosition = new Vector3();
            eff.transform.localRotation = new Quaternion();
            SetEffLayer(eff, LayerMask.NameToLayer("UI_hero"));
            Destroy(eff, 2f);
            closebtn.gameObject.SetActive(true);
        }

        /// <summary>
        /// The layer is set depth-first on every descendant, because setting a GameObject's layer
        /// does not change its children.
        /// </summary>
        void SetEffLayer(GameObject eff, int layer)
        {
            eff.layer = layer;
            for (int i = 0; i < eff.transform.childCount; i++)
            {
                SetEffLayer(eff.transform.GetChild(i).gameObject, layer);
            }
        }

    }

}
