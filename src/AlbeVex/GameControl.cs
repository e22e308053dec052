/*
 * Runs one level. When a monster dies, it scatters five physics-driven energy pickups where the
 * monster was and counts the kill unless the monster is a summon. Each frame it compares the kill
 * count with the required count and asks the game manager to load the level scene once the count
 * is reached.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    public class GameControl : MonoBehaviour
    {
        public MapCubeManager mcm;
        public GameObject gunEnergy;

        private int m_killMonsterNum;
        private int m_needKillMonsterNum;

        // Use this for initialization
        void Start()
        {
            m_killMonsterNum = 0;
            LevelInit();
            // Registers this component with the game manager, so other code can reach it and call
            // MonsterDead.
            GameManager.GetGameManager().SetGameControl(this);
            mcm.gameObject.SetActive(true);
        }

        // 关卡初始化
        void LevelInit()
        {
        }

        public void MonsterDead(GameObject monster)
        {
            Vector3 pos = monster.transform.position;
            pos.y = 0.5f;

            for (int i = 0; i < 5; i++)
            {
                // The gunEnergy prefab must carry a Rigidbody, because the force below is applied
                // through GetComponent without a check.
                var energy = GameObject.Instantiate(gunEnergy);
                energy.transform.position = pos;
                //通过刚体添加模拟力学来实现经验球的碰撞与移动
                float x = UnityEngine.Random.Range(-100, 100);
                float z = UnityEngine.Random.Range(-100, 100);
                energy.GetComponent<Rigidbody>().AddForce(new Vector3(x, 200, z));
            }
            // Summoned monsters still drop pickups but do not add to the kill goal.
            if (!monster.GetComponent<ActorBase>().isSummon)
            {
                m_killMonsterNum++;
            }
        }

        public void HeroDead()
        {
        }

        // 检测关卡信息是否满足结束条件
        bool LevelEndCheck()
        {
            if (m_killMonsterNum >= m_needKillMonsterNum)
            {
                return true;
            }
            return false;
        }

        void Update()
        {
            if (LevelEndCheck())
            {
                GameManager.GetGameManager().gotoNextScene("LevelScene");
            }
        }
    }
}
