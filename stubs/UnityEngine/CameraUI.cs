// Stand-in for Unity's Camera (a fixed simple perspective/orthographic projection onto Screen.width x Screen.height),
// RectTransformUtility (screen point <-> rect local point), CanvasGroup, ICanvasRaycastFilter, UIVertex and RectOffset.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A camera at its Transform looking along its local +z. Screen pixels: x right, y up, origin bottom-left;
    /// screen z is the depth along the view direction. Perspective scale: half the screen height spans
    /// tan(fieldOfView/2) * depth world units; orthographic: half the height spans orthographicSize.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        /// <summary>The first active, enabled camera tagged "MainCamera", else the first active one.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.isActiveAndEnabled && c.tag == "MainCamera")
                    {
                        return c;
                    }
                    if (first == null && c.gameObject.activeInHierarchy)
                    {
                        first = c;
                    }
                }
                return first;
            }
        }

        // Screen pixels per world unit at the given depth.
        private float PixelsPerUnit(float z)
        {
            float halfHeight = Screen.height * 0.5f;
            if (orthographic)
            {
                return halfHeight / Mathf.Max(orthographicSize, 1e-6f);
            }
            float d = Mathf.Abs(z) < 1e-6f ? 1e-6f : z;
            return halfHeight / (Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * d);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float k = PixelsPerUnit(l.z);
            return new Vector3(Screen.width * 0.5f + l.x * k, Screen.height * 0.5f + l.y * k, l.z);
        }

        /// <summary>Inverse of WorldToScreenPoint: position.z is the depth in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float k = PixelsPerUnit(position.z);
            Vector3 l = new Vector3((position.x - Screen.width * 0.5f) / k, (position.y - Screen.height * 0.5f) / k, position.z);
            return transform.position + transform.rotation * l;
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Mathf.Max(1, Screen.width), position.y / Mathf.Max(1, Screen.height), position.z);

        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);

        /// <summary>Ray from the near plane through the screen point (perspective: from the eye's direction).</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.forward : origin - transform.position;
            return new Ray(origin, dir.normalized);
        }
    }

    /// <summary>
    /// Screen point to rect maths. With no camera the canvas is screen-space overlay: world x,y are screen pixels
    /// and the point is projected along +z onto the rect's plane; with a camera the camera's ray is intersected
    /// with the rect's plane.
    /// </summary>
    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Ray ray = cam == null
                ? new Ray(new Vector3(screenPoint.x, screenPoint.y, 0), Vector3.forward)
                : cam.ScreenPointToRay(new Vector3(screenPoint.x, screenPoint.y, 0));
            Vector3 n = -rect.forward, d = ray.direction;
            float denom = Vector3.Dot(d, n);
            if (Mathf.Abs(denom) < 1e-6f)
            {
                return false;
            }
            float t = Vector3.Dot(rect.position - ray.origin, n) / denom;
            if (cam != null && t < 0)
            {
                return false; // the rect is behind the camera
            }
            worldPoint = ray.origin + d * t;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world))
            {
                return false;
            }
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);
    }

    /// <summary>Group settings for the UI below it; Selectable.IsInteractable honours `interactable`.</summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    /// <summary>One UI mesh vertex.</summary>
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Color32 color;
        public Vector2 uv0;

        public static UIVertex simpleVert = new UIVertex
        {
            position = Vector3.zero,
            normal = Vector3.back,
            color = new Color32(255, 255, 255, 255),
            uv0 = Vector2.zero
        };
    }

    /// <summary>Padding of a layout group, in pixels.</summary>
    [Serializable]
    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int horizontal => left + right;
        public int vertical => top + bottom;
    }
}
