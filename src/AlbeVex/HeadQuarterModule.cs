/*
 * Groups a set of NPC trigger components with the scenery objects under this transform, and drives
 * how both appear. NPCs start hidden in Awake. ShowModule and HideModule then switch them on and
 * off, while SetNpcCanUse only toggles the components and leaves the objects visible.
 * PlayPlaneShow pops each scenery piece in from zero scale, with a delay that grows with its
 * distance from a start point, and returns how long the whole wave lasts. PlayNpcShow spawns an
 * arrival effect at each NPC and pops it in.
 */
using DG.Tweening;
using UnityEngine;

namespace AlbeVex
{
    public class HeadQuarterModule : MonoBehaviour
    {
        /// <summary>
        /// Every other method indexes or iterates this array, so each entry must be assigned.
        /// </summary>
        public UICreatTrigger[] Npclist;

        /// <summary>
        /// NPCs stay hidden until a caller runs ShowModule or PlayNpcShow.
        /// </summary>
        private void Awake()
        {
            for (int i = 0; i < Npclist.Length; i++)
            {
                Npclist[i].gameObject.SetActive(false);
            }
        }

        public void ShowModule()
        {
            for (int i = 0; i < Npclist.Length; i++)
            {
                Npclist[i].gameObject.SetActive(true);
            }
        }

        public void HideModule()
        {
            for (int i = 0; i < Npclist.Length; i++)
            {
                Npclist[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Enables or disables only the trigger components, so the NPCs stay visible but stop
        /// responding.
        /// </summary>
        public void SetNpcCanUse(bool canuse)
        {
            for (int i = 0; i < Npclist.Length; i++)
            {
                Npclist[i].enabled = canuse;
            }
        }

        /// <summary>
        /// Only two levels are animated: a child that has children is switched on as a group and
        /// its children are animated one by one, while a childless child is animated itself.
        /// Example: a piece 16 units from startpos gets delay 16 / 8 = 2 s and finishes at 2.4 s.
        /// </summary>
        public float PlayPlaneShow(Vector3 startpos)
        {
            float maxtime = 0.0f;
            // World units per second at which the reveal wave travels outward from startpos.
            float revealSpeed = 8.0f;
            gameObject.SetActive(true);
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).childCount > 0)
                {
                    transform.GetChild(i).gameObject.SetActive(true);
                    for (int j = 0; j < transform.GetChild(i).childCount; j++)
                    {
                        var leaf = transform.GetChild(i).GetChild(j);
                        // The piece stays inactive through its delay, and the tween's OnStart
                        // switches it back on.
                        transform.GetChild(i).GetChild(j).gameObject.SetActive(false);
                        // The authored scale is captured before it is zeroed, so the tween grows
                        // back to it.
                        Vector3 scacle = transform.GetChild(i).GetChild(j).localScale;
                        transform.GetChild(i).GetChild(j).localScale = Vector3.zero;

                        Vector3 offset = transform.GetChild(i).GetChild(j).position - startpos;
                        float delay = offset.magnitude / revealSpeed;

                        transform.GetChild(i).GetChild(j)
                            .DOScale(scacle, 0.4f)
                            .SetDelay(delay)
                            .SetEase(Ease.OutBack)
                            .OnStart(() => { leaf.gameObject.SetActive(true); });
                        if (delay > maxtime)
                        {
                            maxtime = delay;
                        }
                    }
                }
                else
                {
                    var leaf = transform.GetChild(i);
                    transform.GetChild(i).gameObject.SetActive(false);
                    Vector3 scacle = transform.GetChild(i).localScale;
                    transform.GetChild(i).localScale = Vector3.zero;

                    Vector3 offset = transform.GetChild(i).position - startpos;
                    float delay = offset.magnitude / revealSpeed;

                    transform.GetChild(i).DOScale(scacle, 0.4f).SetDelay(delay).SetEase(Ease.OutBack)
                        .OnStart(() => { leaf.gameObject.SetActive(true); });
                    if (delay > maxtime)
                    {
                        maxtime = delay;
                    }
                }
            }
            // The farthest piece's delay plus the 0.4 s tween length, which is when the last piece
            // finishes.
            return maxtime + 0.4f;
        }

        /// <summary>
        /// All NPCs pop in at once with no delay, each with an arrival effect 0.05 units above it
        /// that is destroyed after 2 s.
        /// </summary>
        public void PlayNpcShow()
        {
            for (int i = 0; i < Npclist.Length; i++)
            {
                GameObject eff =
                    Instantiate(AutoMapConfig.GetIns().transIn);
                eff.transform.position = Npclist[i].transform.position + new Vector3(0, 0.05f, 0);
                Destroy(eff, 2f);
                var npc = Npclist[i].gameObject;
                Vector3 scacle = npc.transform.localScale;
                npc.SetActive(false);
                npc.transform.localScale = Vector3.zero;

                npc.transform.DOScale(scacle, 0.4f).SetEase(Ease.OutBack).OnStart(() => { npc.SetActive(true); });
            }
        }

        /// <summary>
        /// Indices outside Npclist are ignored.
        /// </summary>
        public void ShowNpcUI(int npcindex)
        {
            if (npcindex >= 0 && npcindex < Npclist.Length)
            {
                Npclist[npcindex].EnterCall();
            }
        }

        /// <summary>
        /// Matches by GameObject identity against each NPC's object.
        /// </summary>
        public bool HasNpc(GameObject obj)
        {
            for (int i = 0; i < Npclist.Length; i++)
            {
                if (obj == Npclist[i].gameObject)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
