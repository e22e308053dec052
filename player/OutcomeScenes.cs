using AlbeVex;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AlbeVexPlayer
{
    /// <summary>
    /// The arcade, which the title's Continue loads: the endless dungeon, floor after floor of rooms of every kind the
    /// map group lists, built by a battle scene's director that starts the endless run itself, with the minimap of the
    /// floor's rooms (and the floor number) on the HUD.
    /// </summary>
    public static class OutcomeScenes
    {
        /// <summary>The rooms of an endless floor, in order (the boss room only on every bossLevel-th floor).</summary>
        public static readonly RoomType[] FloorRooms =
        {
            RoomType.Little, RoomType.Trap, RoomType.Mid, RoomType.Chest, RoomType.Big, RoomType.Boss,
        };

        public static void Register()
        {
            SceneManager.Builders["arcade"] = Arcade;
        }

        /// <summary>A battle scene in endless mode, with the minimap in the HUD's top right corner.</summary>
        public static void Arcade()
        {
            BattleScenes.LevelScene();
            GameDirector director = Object.FindObjectOfType<GameDirector>();
            director.endless = true;
            director.roomlist = FloorRooms;
            director.minimap = Object.Instantiate(Scenes.Load("prefeb/ui/UIMiniMap"), director.uigame.transform, false).GetComponent<UIMiniMap>();
        }
    }
}
