/*
 * On a Hero-layer trigger entry, spawns each lootList prefab at the chest, sets it drifting, then
 * destroys the chest.
 */
using UnityEngine;

namespace AlbeVex
{
    public class Chest : MonoBehaviour
    {
        public GameObject[] lootList;
        public int[] numberList;

        private void OnTriggerEnter(Collider other)
        {
            if (LayerMask.LayerToName(other.gameObject.layer) == "Hero")
            {
                for (int i = 0; i < lootList.Length; i++)
                {
                    GameObject obj = Instantiate(lootList[i]);
                    obj.transform.position = transform.position;
                    // Every loot prefab needs GunEnergy; startMovePos is the per-second drift it
                    // applies during its first second.
                    obj.GetComponent<GunEnergy>().startMovePos = new Vector3(1, 0, 0);
                }
                Destroy(gameObject);
            }
        }
        private void OnTriggerStay(Collider other)
        {

        }
        private void OnTriggerExit(Collider other)
        {

        }
    }
}
