using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// Floor grid of the older grid-built rooms: one MapGird per world cell (one unit square,
    /// cell (x, y) covering X in [x, x+1) and Z in [y, y+1)), created under this object the first
    /// time a room asks for it and reused afterwards. Rooms (ActionInforBase) give their cells in
    /// world grid units. It also gives its room's monster triggers their monsters.
    /// </summary>
    public class AutoMapCreater : MonoBehaviour
    {
        /// <summary>Map settings: the crate prefab and the cube set (walls, goals) the rooms build from.</summary>
        public AutoMapConfig config;

        private Dictionary<long, MapGird> m_girds;

        void Awake()
        {
            // The config is a runtime singleton, so a scene object normally gets it here.
            if (config == null)
            {
                config = AutoMapConfig.GetIns();
            }
        }

        /// <summary>
        /// Gives each monster trigger of its room that points at this creator its monsters, as
        /// the wave spawner does for its areas (ActionMonsterTrigger.InitMonster): a boss room
        /// gets the group's boss, any other room one Low, Poor, Normal and Elite monster, each a
        /// copy parked out of play and inactive until the trigger places it.
        /// </summary>
        void Start()
        {
            foreach (AutoMonsterTrigger trigger in transform.root.GetComponentsInChildren<AutoMonsterTrigger>(true))
            {
                if (trigger.mapCreater != this || trigger.actinfor == null || trigger.loadlist.Count > 0)
                {
                    continue;
                }
                MonsterType[] types = trigger.actinfor.type == ActionType.Boss
                    ? new MonsterType[] { MonsterType.Boss }
                    : new MonsterType[] { MonsterType.Low, MonsterType.Poor, MonsterType.Normal, MonsterType.Elite };
                for (int i = 0; i < types.Length; i++)
                {
                    GameObject newobj = Instantiate(AutoMapConfig.GetIns().GetMonster(types[i]));
                    newobj.transform.position = new Vector3(0, 10000, 0);
                    newobj.SetActive(false);
                    MonsterLoadInofr minfor = new MonsterLoadInofr();
                    minfor.monster = newobj;
                    minfor.level = AutoMapConfig.GetIns().MonsterLevel;
                    minfor.defficult = AutoMapConfig.GetIns().GameDifficulty;
                    minfor.mtype = types[i];
                    // RewardType lists the monster ranks in MonsterType's order.
                    minfor.rewardtype = (RewardType)(int)types[i];
                    trigger.loadlist.Add(minfor);
                }
            }
        }

        /// <summary>
        /// The cells of the room's area, n cells in from each side, nearest to the room centre
        /// first: the head of the list is the centre, the tail a corner. Center is the only area
        /// kind.
        /// </summary>
        public List<MapGird> GetGirdListInAction(ActionInforBase action, int n, ActionArea area)
        {
            int x0 = Mathf.FloorToInt(action.rect.x) + n;
            int y0 = Mathf.FloorToInt(action.rect.y) + n;
            int x1 = Mathf.FloorToInt(action.rect.x) + Mathf.RoundToInt(action.rect.width) - n;
            int y1 = Mathf.FloorToInt(action.rect.y) + Mathf.RoundToInt(action.rect.height) - n;
            Vector2 center = action.rect.center;

            List<MapGird> list = new List<MapGird>();
            for (int i = x0; i < x1; i++)
            {
                for (int j = y0; j < y1; j++)
                {
                    list.Add(GetGird(i, j));
                }
            }
            // OrderBy is stable, so cells at the same distance keep their column-major order.
            return list.OrderBy(g => (new Vector2(g.x + 0.5f, g.y + 0.5f) - center).sqrMagnitude).ToList();
        }

        /// <summary>
        /// The cells of rect, which is relative to the room's origin, column by column: cell
        /// (i, j) of rect is at index i * rect.height + j.
        /// </summary>
        public List<MapGird> GetGirdListInActionByRect(ActionInforBase action, Rect rect)
        {
            int x0 = Mathf.FloorToInt(action.rect.x) + Mathf.FloorToInt(rect.x);
            int y0 = Mathf.FloorToInt(action.rect.y) + Mathf.FloorToInt(rect.y);
            int w = Mathf.RoundToInt(rect.width);
            int h = Mathf.RoundToInt(rect.height);

            List<MapGird> list = new List<MapGird>();
            for (int i = 0; i < w; i++)
            {
                for (int j = 0; j < h; j++)
                {
                    list.Add(GetGird(x0 + i, y0 + j));
                }
            }
            return list;
        }

        /// <summary>
        /// The cell at (x, y), created at its centre on this object's floor height if it does not
        /// exist yet (or was destroyed with its room).
        /// </summary>
        MapGird GetGird(int x, int y)
        {
            if (m_girds == null)
            {
                m_girds = new Dictionary<long, MapGird>();
            }
            long key = ((long)x << 32) | (uint)y;
            MapGird gird;
            if (m_girds.TryGetValue(key, out gird) && gird != null)
            {
                return gird;
            }
            GameObject obj = new GameObject("gird_" + x + "_" + y);
            obj.transform.SetParent(transform, false);
            obj.transform.position = new Vector3(x + 0.5f, transform.position.y, y + 0.5f);
            gird = obj.AddComponent<MapGird>();
            gird.x = x;
            gird.y = y;
            m_girds[key] = gird;
            return gird;
        }
    }
}
