/*
 * Plays the first groupbgm track, moves a cube through three loops with a logged end, and logs the
 * name of any collider a left click hits.
 */
using UnityEngine;
using DG.Tweening;
namespace AlbeVex
{
    public class UITouch : MonoBehaviour
    {
        public Transform cube;
        
        private void Awake()
        {
            GameSound.GetIns().PlayMusic(GameSound.GetIns().groupbgm[0]);
        }
        static TweenCallback me;
        private void Start()
        {
            cube.DOLocalMove(new Vector3(1, 1, 1), 2).SetLoops(3).OnComplete(() =>
            {
                Debug.Log("end");
            });
        }
      
        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Needs a Camera on this object; the ray checks colliders up to 1000 units away.
                Ray ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, 1000))
                {
                    Debug.Log(hit.collider.name);
                }
            }
        }
    }
}
