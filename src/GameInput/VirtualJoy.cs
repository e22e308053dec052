using UnityEngine;
using UnityEngine.EventSystems;

namespace GameInput
{
    /// <summary>
    /// On-screen joystick: a press inside its touch area and the drags that follow write a
    /// direction to two GameInput axes (each -1..1, full at <see cref="radius"/> screen pixels from
    /// the centre) and 1 to a press value while held. The move stick uses MoveX/MoveY/PressMove,
    /// the shoot sticks ShootX/ShootY/PressShoot, a skill stick SkillX/SkillY.
    /// </summary>
    public class VirtualJoy : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        /// <summary>
        /// Which presses the stick takes.
        /// </summary>
        public enum PressType
        {
            /// <summary>A press anywhere in the touch area.</summary>
            AllTime,
            /// <summary>Only a press on the stick itself, within radius of its resting centre.</summary>
            PointDown,
        }

        /// <summary>
        /// Where the direction is measured from.
        /// </summary>
        public enum ControlType
        {
            /// <summary>From the point the finger went down; the stick moves there.</summary>
            Relative,
            /// <summary>From the stick's resting centre.</summary>
            Absolute,
        }

        public string axisX = "MoveX";
        public string axisY = "MoveY";
        /// <summary>
        /// Set to 1 while the stick is held, 0 otherwise; empty for none.
        /// </summary>
        public string pressAxis = "PressMove";
        /// <summary>
        /// Screen pixels from the centre at which the axes reach 1.
        /// </summary>
        public float radius = 100f;
        public PressType pressType = PressType.AllTime;
        public ControlType controlType = ControlType.Relative;
        /// <summary>
        /// The stick's base and knob (visual, optional). The base marks the resting centre; without
        /// it the centre is this object's position.
        /// </summary>
        public RectTransform joyBase;
        public RectTransform handle;
        /// <summary>
        /// Camera of the canvas; null for a screen-space overlay canvas.
        /// </summary>
        public Camera uiCamera;

        private bool m_pressed;
        private Vector2 m_center;
        private Vector3 m_baseRest;
        private Vector3 m_handleRest;
        private bool m_restSaved;

        void Awake()
        {
            SaveRest();
        }

        void OnDisable()
        {
            StopJoyTouch();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!enabled || m_pressed)
            {
                return;
            }
            SaveRest();
            Vector2 rest = RestCenter();
            if (pressType == PressType.PointDown && (eventData.position - rest).magnitude > radius)
            {
                return;
            }
            m_pressed = true;
            if (controlType == ControlType.Relative)
            {
                // The stick jumps under the finger and the direction starts at zero.
                m_center = eventData.position;
                MoveVisual(joyBase, m_center);
            }
            else
            {
                m_center = rest;
            }
            SetValue(pressAxis, 1f);
            UpdateAxes(eventData.position);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!enabled || !m_pressed)
            {
                return;
            }
            UpdateAxes(eventData.position);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            StopJoyTouch();
        }

        /// <summary>
        /// Ends the current touch: axes and press value go back to 0 and the stick to rest.
        /// </summary>
        public void StopJoyTouch()
        {
            bool was = m_pressed;
            m_pressed = false;
            // Only a held stick clears its axes, so stopping an idle stick never cancels another
            // stick that writes the same names.
            if (was)
            {
                SetValue(axisX, 0f);
                SetValue(axisY, 0f);
                SetValue(pressAxis, 0f);
            }
            if (m_restSaved)
            {
                if (joyBase != null)
                {
                    joyBase.localPosition = m_baseRest;
                }
                if (handle != null)
                {
                    handle.localPosition = m_handleRest;
                }
            }
        }

        /// <summary>
        /// Offset from the centre clamped to radius, scaled to -1..1 on each axis.
        /// </summary>
        void UpdateAxes(Vector2 screenpos)
        {
            Vector2 delta = screenpos - m_center;
            if (delta.magnitude > radius)
            {
                delta = delta.normalized * radius;
            }
            float r = radius > 0 ? radius : 1f;
            SetValue(axisX, delta.x / r);
            SetValue(axisY, delta.y / r);
            MoveVisual(handle, m_center + delta);
        }

        void SaveRest()
        {
            if (m_restSaved)
            {
                return;
            }
            m_restSaved = true;
            // Local positions, so the rest spots follow the stick when its panel slides.
            if (joyBase != null)
            {
                m_baseRest = joyBase.localPosition;
            }
            if (handle != null)
            {
                m_handleRest = handle.localPosition;
            }
        }

        /// <summary>
        /// Screen point of the resting centre (the base, else this object).
        /// </summary>
        Vector2 RestCenter()
        {
            Vector3 world = transform.position;
            if (joyBase != null && joyBase.parent != null)
            {
                world = joyBase.parent.TransformPoint(m_baseRest);
            }
            if (uiCamera != null)
            {
                Vector3 sp = uiCamera.WorldToScreenPoint(world);
                return new Vector2(sp.x, sp.y);
            }
            return new Vector2(world.x, world.y);
        }

        void MoveVisual(RectTransform rt, Vector2 screenpos)
        {
            RectTransform parent = rt != null ? rt.parent as RectTransform : null;
            if (parent == null)
            {
                return;
            }
            Vector3 world;
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(parent, screenpos, uiCamera, out world))
            {
                rt.position = world;
            }
        }

        static void SetValue(string name, float value)
        {
            if (!string.IsNullOrEmpty(name))
            {
                GameInputManager.gameInput.SetValue(name, value);
            }
        }
    }
}
