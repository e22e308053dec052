/*
 * Maps actors between a numeric id, a prefab and the prefab's Hero string id, and returns each
 * actor's price, description and life-bar name sprite. The public arrays are parallel: entry i of
 * actorid, actorlist, lifebarnamePic, pricelist and actordes all describe the same actor, so they
 * must keep the same length and order. Numeric lookups scan actorid. String lookups scan each
 * prefab's Hero.actorID, then read the other arrays at the index they find.
 */
using UnityEngine;

namespace AlbeVex
{
    public class ActorConfig : MonoBehaviour
    {
        /// <summary>
        /// Cached component from the loaded prefab; the first GetIns call fills it and later calls
        /// reuse it.
        /// </summary>
        static ActorConfig g_actorconfig = null;
        public int[] actorid;
        public GameObject[] actorlist;
        public Sprite[] lifebarnamePic;
        public int[] pricelist;
        public string[] actordes;
        public static ActorConfig GetIns()
        {
            if (g_actorconfig == null)
            {
                // Reads the component from the prefab asset itself, not from an instantiated copy.
                g_actorconfig = (Resources.Load("prefeb/config/ActorConfig") as GameObject).GetComponent<ActorConfig>();
            }
            return g_actorconfig;
        }
        public GameObject GetActorByID(int id)
        {
            for (int i = 0; i < actorid.Length; i++)
            {
                if (id == actorid[i])
                {
                    return actorlist[i];
                }
            }
            // An id missing from actorid gives null, which GetActorStrIdByID turns into an empty
            // string.
            return null;
        }
        public string GetActorStrIdByID(int id)
        {
            GameObject obj = GetActorByID(id);
            if (obj != null)
            {
                // Turns the numeric id into the string id stored on the prefab's Hero component.
                return obj.GetComponent<Hero>().actorID;
            }
            else
            {
                return string.Empty;
            }
        }
        public int GetActorIndex(string actorid)
        {
            int retindex = -1;
            for (int i = 0; i < actorlist.Length; i++)
            {
                if (actorid == actorlist[i].GetComponent<Hero>().actorID)
                {
                    retindex = i;
                    break;
                }
            }
            // Gives -1 when no prefab carries the id. The price, description and sprite lookups
            // below repeat this scan and fall back to 0, an empty string or null.
            return retindex;
        }
        public int GetActorPrice(string actorid)
        {
            int retindex = -1;
            for (int i = 0; i < actorlist.Length; i++)
            {
                if (actorid == actorlist[i].GetComponent<Hero>().actorID)
                {
                    retindex = i;
                    break;
                }
            }
            if (retindex >= 0)
            {
                return pricelist[retindex];
            }
            else
            {
                return 0;
            }
        }
        public string GetActorDes(string actorid)
        {
            int retindex = -1;
            for (int i = 0; i < actorlist.Length; i++)
            {
                if (actorid == actorlist[i].GetComponent<Hero>().actorID)
                {
                    retindex = i;
                    break;
                }
            }
            if (retindex >= 0)
            {
                // actordes holds text keys, so the text is looked up through TextConfig rather
                // than returned directly.
                return TextConfig.GetIns().GetText(actordes[retindex]);
            }
            else
            {
                return string.Empty;
            }
        }
        public Sprite GetActorLifeBarNamePic(string actorid)
        {
            int retindex = -1;
            for (int i = 0; i < actorlist.Length; i++)
            {
                if (actorid == actorlist[i].GetComponent<Hero>().actorID)
                {
                    retindex = i;
                    break;
                }
            }
            if (retindex >= 0)
            {
                return lifebarnamePic[retindex];
            }
            else
            {
                return null;
            }
        }
    }
}
