/*
 * Builds a horizontal strip of actor buttons at Start by cloning the hidden template button once
 * per entry of actorList. Each clone sits one button width to the right of the one before and has
 * its UIButtonActor wired to that entry's Hero object and icon. The content rect is then widened
 * to the summed widths so the whole strip fits, and the panel is hidden toward the right.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    public class ActorList : UIBase
    {
        public RectTransform content;
        public Button iconmodule;
        public GameObject[] actorList;

        Dictionary<GameObject, UIButtonActor> m_actorViewList = new Dictionary<GameObject, UIButtonActor>();

        private void Start()
        {
            InitUI();
            m_actorViewList.Clear();


            iconmodule.gameObject.SetActive(false);
            LoadActorList();
            HideUI(HideUIDir.Right);
        }

        void LoadActorList()
        {
            float totalW = 0;
            for (int i = 0; i < actorList.Length; i++)
            {
                Hero hero = actorList[i].GetComponent<Hero>();

                Button go = GameObject.Instantiate(iconmodule);
                // The clone starts at the template's world position, and SetParent keeps that
                // world position, so every clone is offset from the same spot.
                go.transform.position = iconmodule.transform.position;
                go.transform.SetParent(content.transform);

                // Reparenting can change the local scale, so it is reset to 1.
                go.transform.localScale = new Vector3(1, 1, 1);
                go.gameObject.SetActive(true);
                go.name = i.ToString();

                totalW += go.GetComponent<RectTransform>().rect.width;

                // Clone i moves right by i widths, e.g. with widths of 100 clone 2 lands 200 to
                // the right of the template.
                go.transform.localPosition += new Vector3(go.GetComponent<RectTransform>().rect.width, 0, 0) * i;


                go.GetComponent<UIButtonActor>().uilevel = uilvsc;
                go.GetComponent<UIButtonActor>().actor = hero.gameObject;
                go.GetComponent<UIButtonActor>().actorimage.sprite = hero.icon;
            }

            content.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, totalW);
        }

        public void ChooseActor(GameObject actor)
        {

        }


        // Update is called once per frame
        private void Update()
        {
        }
    }
}
