/*
 * Holds the map and monster setup for a run in one shared instance, which is created from a
 * resource prefab and kept across scene loads. ResetGame, ResetMonster and ResetLevelConfig each
 * work out a group number and pass it to the loaders, directly or through SetGroupLevel. The
 * loaders swap in the cube config prefab, the room config and a rebuilt monster list for that
 * group. GetRoomObj, GetRoomLenth and GetMonster then read from whatever was loaded last. Awake
 * loads group 0, so these lookups already work before any reset.
 */
namespace AlbeVex
{
    using System.Collections.Generic;
    using UnityEngine;

    public class AutoMapConfig : MonoBehaviour
    {
        [TooltipAttribute("出现boss关卡的间隔")]
        public int bossLevel = 9;

        public GameObject levelupEffect;

        public GameObject lightCubeEffect;

        public GameObject pushCube;

        public GameObject shopItem;

        public GameObject lotteryMachine;

        public GameObject rouletteLightEffect;

        public GameObject transOut;

        public GameObject transIn;

        public GameObject targetArrow;

        public GameObject loadmonsterEff;

        public GameObject downArrow;

        public GameObject floorRange;

        [HideInInspector]
        public int autoLevel;

        [HideInInspector]
        public AutoCubeConfig cubeConfig;

        [HideInInspector]
        public MapRoomConfig currectRoomConfig;

        /// <summary>
        /// MonsterInit rebuilds this list with one entry per slot of a monster group. GetMonster
        /// reads it by tier position, from 0 to 4.
        /// </summary>
        [HideInInspector]
        public List<GameObject> MonsterList = new List<GameObject>();
        private List<GameObject> mstpoor = new List<GameObject>();

        private int m_section;

        private int m_monsterlv;

        private int m_group;

        private int m_level;

        private int m_difficulty;

        /// <summary>
        /// ResetGame sets this back to 1 at the start of each game.
        /// </summary>
        private int m_reviveTime;


        /// <summary>
        /// ResetGame sets this back to 0 at the start of each game.
        /// </summary>
        private int m_needplayVideo;

        public int ReviveTime
        {
            get
            {
                return m_reviveTime;
            }
            set
            {
                m_reviveTime = value;
            }
        }

        public int PlayVideo
        {
            get
            {
                return m_needplayVideo;
            }
            set
            {
                m_needplayVideo = value;
            }
        }

        public static AutoMapConfig g_automapconfig = null;

        public static AutoMapConfig GetIns()
        {
            // The first call instantiates the prefab and marks it DontDestroyOnLoad so it survives
            // scene changes. Every later call returns that same object.
            if(g_automapconfig == null)
            {
                g_automapconfig = GameObject.Instantiate(Resources.Load("prefeb/config/AutoMapConfig") as GameObject).GetComponent<AutoMapConfig>();
                GameObject.DontDestroyOnLoad(g_automapconfig.gameObject);
            }

            return g_automapconfig;
        }

        private GameMode m_gamemode;

        private int m_headPosIndex;

        void Awake()
        {
            m_group = 0;
            m_gamemode = GameMode.Level;
            m_level = 0;
            m_difficulty = 0;
            // Group 0 is loaded here so that room and monster lookups have data before any reset
            // chooses a real group.
            LoadCubeConfig(m_group);
            LoadRoomConfig(m_group);
            MonsterInit(m_group);
        }

        public void LoadCubeConfig(int index)
        {
            // The index is appended as text, so index 2 loads AutoCubeConfig_2. The component is
            // taken from the loaded prefab asset itself, not from an instantiated copy.
            string str = "prefeb/map/AutoCubeConfig/AutoCubeConfig_" + index;
            cubeConfig = (Resources.Load(str) as GameObject).GetComponent<AutoCubeConfig>();
        }

        public void LoadRoomConfig(int index)
        {
            currectRoomConfig = MapRoomConfig.GetIns(index);
        }

        /// <summary>
        /// Chooses the room array by roomtype, takes the entry at roominfor.index, and passes
        /// roominfor.lv to GetMapRoom. The index must be below the count GetRoomLenth gives for the
        /// same type. Test and unlisted types return null, and Tutorial uses the GetMapRoom
        /// overload that takes no level.
        /// </summary>
        public GameObject GetRoomObj(RoomInfor roominfor)
        {
            GameObject roomObj = null;
            switch(roominfor.roomtype)
            {
                case RoomType.Little:
                    roomObj = currectRoomConfig.GetMapRoom(currectRoomConfig.smallFightRoom[roominfor.index],roominfor.lv);
                break;
                case RoomType.Mid:
                    roomObj = currectRoomConfig.GetMapRoom(currectRoomConfig.midFightRoom[roominfor.index],roominfor.lv);
                break;
                case RoomType.Big:
                    roomObj = currectRoomConfig.GetMapRoom(currectRoomConfig.bigFightRoom[roominfor.index],roominfor.lv);
                break;
                case RoomType.Trap:
                    roomObj = currectRoomConfig.GetMapRoom(currectRoomConfig.trapRoom[roominfor.index],roominfor.lv);
                break;
                case RoomType.Chest:
                    roomObj = currectRoomConfig.GetMapRoom(currectRoomConfig.chestRoom[roominfor.index],roominfor.lv);
                break;
                case RoomType.Boss:
                    roomObj = currectRoomConfig.GetMapRoom(currectRoomConfig.bossRoom[roominfor.index],roominfor.lv);
                break;
                case RoomType.Test:

                break;
                case RoomType.Tutorial:
                    roomObj = currectRoomConfig.GetMapRoom(currectRoomConfig.tutorialRoom[roominfor.index]);
                break;
                default:
                break;
            }
            return roomObj;
        }

        /// <summary>
        /// Gives the number of entries in the room array for a type, which is the valid index range
        /// for GetRoomObj. Test reports 1, although GetRoomObj returns null for Test; unlisted
        /// types report 0.
        /// </summary>
        public int GetRoomLenth(RoomType type)
        {
            int count = 0;
            switch (type)
            {
                case RoomType.Little:
                    count = currectRoomConfig.smallFightRoom.Length;
                break;
                case RoomType.Mid:
                    count = currectRoomConfig.midFightRoom.Length;
                break;
                case RoomType.Big:
                    count = currectRoomConfig.bigFightRoom.Length;
                break;
                case RoomType.Trap:
                    count = currectRoomConfig.trapRoom.Length;
                break;
                case RoomType.Chest:
                    count = currectRoomConfig.chestRoom.Length;
                break;
                case RoomType.Boss:
                    count = currectRoomConfig.bossRoom.Length;
                break;
                case RoomType.Test:
                    count = 1;
                break;
                case RoomType.Tutorial:
                    count = currectRoomConfig.tutorialRoom.Length;
                break;
                default:
                break;
            }
            return count;
        }

        // 重置配置
        public void ResetLevelConfig()
        {
            // 获得当前关卡数
            autoLevel = GameManager.GetGameManager().GetAutoLevel();
            // 新开始游戏
            if(autoLevel == -1)
            {
                // A value of -1 from GameManager marks a new game, so level 0 is stored back
                // before the group is computed.
                autoLevel = 0;
                GameManager.GetGameManager().SetAutoLevel(0);
            }

            // 试用模式
            if(GameManager.GetGameManager().GetIsTry())
            {
                // Trial mode forces level 0 only in this local copy; the stored auto level is left
                // unchanged.
                autoLevel = 0;
            }

            // For example, auto level 20 gives 20/9 + 1 = 3, and auto level 30 gives 4, which is
            // capped to 3. The loaders below are called directly, so m_group and GetGroup keep
            // their earlier value.
            int group = autoLevel/bossLevel + 1;
            if(group > 3)
            {
                group = 3;
            }
            LoadCubeConfig(group);
            LoadRoomConfig(group);

            // 怪物
            MonsterInit(group);

        }

        public int HeadPosIndex
        {
            set
            { m_headPosIndex = value; }
            get
            {
                return m_headPosIndex;
            }
        }

        public int GameLevel {
                set
            { m_level = value; }
            get
            {
                return m_level;
            }
        }

        public int GameDifficulty {
            get
            {
                return m_difficulty;
            }
            set
            {
                m_difficulty = value;
            }
        }

        public GameMode GameMode {
            get
            {
                return m_gamemode;
            }
            set
            {
                m_gamemode = value;
            }
        }

        public int MonsterLevel {
            get
            {
                return m_monsterlv;
            }
            set
            {
                m_monsterlv = value;
            }
        }

        public int GameSection {
            get
            {
                return m_section;
            }
            set
            {
                m_section = value;
            }
        }


        public int GetGroup() {
            return m_group;
        }

        public void ResetGame(GameMode mode,int section,int level,int dif)
        {
            GameSection = section;
            ReviveTime = 1;
            PlayVideo = 0;
            GameMode = mode;
            GameDifficulty = dif;
            if(mode == GameMode.Challenge)
            {
                // Challenge group is the stored challenge group plus one step per finished round.
                // With a stored group of 2, roundLenth 5 and level 12, challengeGroup is 2 + 2 = 4.
                int challengeGroup = GameManager.GetGameManager().GetChallengeModeGroup() + level/ChallengeConfig.GetIns().roundLenth;
                // The modulo keeps the group between 0 and 4, so the group of 4 in the example
                // above stays 4, and 7 would become 2.
                m_group = challengeGroup % 5;
                MonsterLevel = level;

            }else if(mode == GameMode.Level)
            {
                // In Level mode, section 7 with level 3 gives group 2 and monster level 7*5 + 3 =
                // 38.
                m_group = section % 5;
                MonsterLevel = section*5 + level;
            }else{
                m_group = 0;
                MonsterLevel = level;
            }
            // Each difficulty step adds 5 monster levels in every mode, so difficulty 2 raises 38
            // to 48.
            MonsterLevel = MonsterLevel + GameDifficulty*5;
            // This reassigns m_group to the value just computed and reloads the cube config, room
            // config and monsters for it.
            SetGroupLevel(m_group,level);
        }

        /// <summary>
        /// Uses the monster level exactly as given, without the difficulty offset that ResetGame
        /// adds.
        /// </summary>
        public void ResetMonster(int group,int level, int monsterlv)
        {
            MonsterLevel = monsterlv;
            SetGroupLevel(group,level);
        }

        /// <summary>
        /// Every map and monster lookup depends on the three loaders, so they run before GameLevel
        /// is recorded.
        /// </summary>
        public void SetGroupLevel(int group,int level)
        {
            m_group = group;

            LoadCubeConfig(m_group);
            LoadRoomConfig(m_group);
            MonsterInit(m_group);
            GameLevel = level;
        }

        // 怪物初始化
        public void MonsterInit(int group)
        {
            int wrappedGroup = group;
            // The number of groups is monsterIdList.Length divided by monsterGroupSize, and larger
            // groups wrap around. With 20 ids and a size of 5 there are 4 groups, so group 6
            // becomes 2, starpos is 10, and entries 10 to 14 are used.
            while(wrappedGroup >= MonsterConfig.GetIns().monsterIdList.Length/MonsterConfig.GetIns().monsterGroupSize)
            {
                wrappedGroup -= MonsterConfig.GetIns().monsterIdList.Length/MonsterConfig.GetIns().monsterGroupSize;
            }
            int starpos = wrappedGroup*MonsterConfig.GetIns().monsterGroupSize;

            // The list is cleared first so that it holds exactly one group after the loop, never
            // leftovers from an earlier group.
            MonsterList.Clear();
            for(int i=0;i<MonsterConfig.GetIns().monsterGroupSize;i++)
            {
                MonsterList.Add(MonsterConfig.GetIns().GetMonster(starpos+i));
            }
        }

        public int GetActionSize()
        {
            return 1;
        }

        // 获得怪物
        public GameObject GetMonster(MonsterType monstertype)
        {
            // Low, Poor, Normal, Elite and Boss read positions 0 to 4 in that order. A list too
            // short for the tier, or an unlisted type, falls back to the first entry. The method
            // returns null only when the list is empty.
            switch(monstertype)
            {
                case MonsterType.Low:
                    if(MonsterList.Count > 0)
                        return MonsterList[0];
                break;
                case MonsterType.Poor:
                    if(MonsterList.Count > 1)
                        return MonsterList[1];
                break;
                case MonsterType.Normal:
                    if(MonsterList.Count > 2)
                        return MonsterList[2];
                break;
                case MonsterType.Elite:
                    if(MonsterList.Count > 3)
                        return MonsterList[3];
                break;
                case MonsterType.Boss:
                    if(MonsterList.Count > 4)
                        return MonsterList[4];
                break;
                default:
                break;
            }

            if(MonsterList.Count > 0)
                return MonsterList[0];

            return null;
        }
    }
}
