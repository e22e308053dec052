using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace AlbeVex
{
    /// <summary>
    /// A hero button of the legacy hero strip (filled by ActorList); a click shows that hero in the
    /// menu scene's actor view.
    /// </summary>
    public class UIButtonActor : MonoBehaviour, IPointerClickHandler
    {
        public Image actorimage;
        [HideInInspector]
        public GameObject actor;
        [HideInInspector]
        public UILevelScene uilevel;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (actor != null && uilevel != null)
            {
                uilevel.ChangeActor(actor);
            }
        }
    }
}
