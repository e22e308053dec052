/*
 * Runs the title screen. Awake stores the screen resolution, applies quality settings and moves
 * the title and side images away from their rest positions; PlayShow then tweens them back and
 * starts an idle drift. The button handlers route to the tutorial or the main scene, wipe saved
 * prefs, or load the arcade scene, and releasing Cancel calls SdkExit.
 */
namespace AlbeVex
{
    using DG.Tweening;
    using GameInput;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class UIStartScene : MonoBehaviour
    {
        public Image titleimage;
        public Image left;
        public Image right;
        public Button resetbtn;
        public Button bg;
        public GameObject actorconfig;
        public Text test;
        public Text versiontext;
        private Vector3 basetitlepos;
        private Vector3 baseleft;
        private Vector3 baseright;

        private void Awake()
        {
            GameManager.GetGameManager().cswidth = Screen.currentResolution.width;
            GameManager.GetGameManager().csheight = Screen.currentResolution.height;
            GameManager.GetGameManager().SetQuelity();
            this.bg.enabled = true;
            this.resetbtn.gameObject.SetActive(false);
            // Called only through GetIns; the return value is discarded.
            FibManager.GetIns();

            //重置界面
            this.basetitlepos = this.titleimage.GetComponent<RectTransform>().anchoredPosition3D;
            // Each image is offset by its own size: the title up by its height, the left image
            // left by its width, and the right image right by its width. The rest positions are
            // kept for PlayShow.
            this.titleimage.GetComponent<RectTransform>().anchoredPosition3D = this.basetitlepos + new Vector3(0, this.titleimage.GetComponent<RectTransform>().sizeDelta.y, 0);
            this.baseleft = this.left.GetComponent<RectTransform>().anchoredPosition3D;
            this.left.GetComponent<RectTransform>().anchoredPosition3D = this.baseleft - new Vector3(this.left.GetComponent<RectTransform>().sizeDelta.x, 0, 0);
            this.baseright = this.right.GetComponent<RectTransform>().anchoredPosition3D;
            this.right.GetComponent<RectTransform>().anchoredPosition3D = this.baseright + new Vector3(this.right.GetComponent<RectTransform>().sizeDelta.x, 0, 0);
            // The version label is a text entry followed by Application.version.
            this.versiontext.text = TextConfig.GetIns().GetText(390) + Application.version;
            this.StartCoroutine("PlayShow");
            IapManager.GetIns();
        }

        private void Start()
        {
            SdkManager.GetIns().SdkAutoLogin();
        }

        private IEnumerator PlayShow()
        {
            // Waits 0.2 s, slides all three images back with an OutBack overshoot over 0.5 s, then
            // after another 0.8 s starts endless 3 s yoyo drifts.
            yield return new WaitForSeconds(0.2f);
            this.left.GetComponent<RectTransform>().DOAnchorPos3D(this.baseleft, 0.5f, false).SetEase(Ease.OutBack);
            this.right.GetComponent<RectTransform>().DOAnchorPos3D(this.baseright, 0.5f, false).SetEase(Ease.OutBack);
            this.titleimage.GetComponent<RectTransform>().DOAnchorPos3D(this.basetitlepos, 0.5f, false).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.8f);
            // The left image drifts by (-10, -10) from its rest position and the right image by
            // (+10, -10).
            this.left.GetComponent<RectTransform>().DOAnchorPos3D(this.baseleft - new Vector3(10f, 10f, 0f), 3f, false).SetLoops(-1, LoopType.Yoyo);
            this.right.GetComponent<RectTransform>().DOAnchorPos3D(this.baseright - new Vector3(-10f, 10f, 0f), 3f, false).SetLoops(-1, LoopType.Yoyo);
        }

        public void StartGame()
        {
            // A tutorial step of 0 sets tutorial mode at group level (0, 0) and loads the Tutorial
            // scene; any other step loads the archor scene.
            if (GameManager.GetGameManager().GetTutoriolStep() == 0)
            {
                AutoMapConfig.GetIns().GameMode = GameMode.Tutorial;
                AutoMapConfig.GetIns().SetGroupLevel(0, 0);
                GameManager.GetGameManager().gotoNextScene("Tutorial");
            }
            else
            {
                GameManager.GetGameManager().gotoNextScene("archor");
            }
        }

        public void NewGame()
        {
            // Deletes every PlayerPrefs key and saves at once; no scene is loaded.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }

        public void ContinueGame()
        {
            GameManager.GetGameManager().gotoNextScene("arcade");
        }

        public void ShowCover()
        {
        }

        public void HideCover()
        {
        }

        private void Update()
        {
            // Fires once for each release of the Cancel button.
            if (UnityEngine.Input.GetButtonUp("Cancel"))
            {
                SdkManager.GetIns().SdkExit();
            }
        }
    }
}
