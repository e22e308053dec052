using AlbeVex;
using UnityEngine.SceneManagement;

namespace AlbeVexPlayer
{
    /// <summary>
    /// The Tutorial scene: the battle scene's composition (a GameDirector that plays the map group's tutorial rooms in
    /// GameMode.Tutorial), with the two sticks starting hidden: the Move step turns on the move stick, the LootGun and
    /// Shoot steps the shoot sticks. (The skill buttons stay: the hero fills them as it wakes. The swap button shows
    /// with a second equipped gun.)
    /// </summary>
    public static class TutorialScenes
    {
        public static void Register()
        {
            SceneManager.Builders["Tutorial"] = Tutorial;
        }

        public static void Tutorial()
        {
            BattleScenes.LevelScene();
            UIGamePlay ui = UnityEngine.Object.FindObjectOfType<GameDirector>().uigame;
            ui.virualjoy.leftJoy.gameObject.SetActive(false);
            ui.virualjoy.rightJoy.gameObject.SetActive(false);
        }
    }
}
