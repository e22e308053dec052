/*
 * Turns the shown actor model about its vertical axis when the user drags horizontally after
 * pressing on this UI element. Pointer down records which pointer started the drag and where.
 * While the press is held, each frame compares that pointer's position (a touch with the same id,
 * else the mouse) with the stored one and turns the model by the horizontal difference. Pointer up
 * from the same pointer ends the drag.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

namespace AlbeVex
{
    public class ActorRotate : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public UIActorShow actorshow;

        bool m_isPress = false;
        Vector3 m_touchPos;
        int m_touchId = -1;

        void Update()
        {
            ActorRotateUpdate();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Only the first pointer counts, so a second finger is ignored while a drag is
            // running.
            if (m_isPress == true)
                return;

            m_isPress = true;
            m_touchId = eventData.pointerId;
            m_touchPos = eventData.pressPosition;

            Debug.Log("actor press");
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // A release from any other pointer leaves the current drag running.
            if (m_isPress == false || eventData.pointerId != m_touchId)
                return;

            m_isPress = false;
            m_touchId = -1;
        }

        void ActorRotateUpdate()
        {

            if (m_isPress == false)
                return;

            Vector3 pointerPos = Input.mousePosition;
            // The pointer id is the fingerId of its touch. With no touch of that id (the mouse)
            // the mouse position is used.
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.touches[i].fingerId == m_touchId)
                {
                    Vector2 fingerPos = Input.touches[i].position;
                    pointerPos = new Vector3(fingerPos.x, fingerPos.y, 0);
                }
            }

            // Only the x change is kept, and m_touchPos moves by it, so the next frame measures
            // only new movement.
            Vector3 deltapos = pointerPos - m_touchPos;
            deltapos.y = 0;
            deltapos.z = 0;
            m_touchPos += deltapos;

            // E.g. a 10 px drag to the right at deltaTime 0.02 gives -10*50*0.02 = -10 degrees
            // about y.
            actorshow.actorbd.transform.Rotate(0, -deltapos.x * 50 * Time.deltaTime, 0);
        }
    }
}
