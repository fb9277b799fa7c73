// Stand-in for Unity's Camera, Screen and RectTransformUtility: one pinhole model for rays and screen points.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Fixed unless set, while Unity reports the real window size.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static bool fullScreen { get; set; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float aspect => (float)Screen.width / Screen.height;

        private float TanHalf => (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180);

        public Ray ScreenPointToRay(Vector3 position)
        {
            var k = TanHalf;
            var local = new Vector3((2 * position.x / Screen.width - 1) * k * aspect, (2 * position.y / Screen.height - 1) * k, 1);
            var r = transform.rotation;
            return new Ray(transform.position + r * (local * nearClipPlane), (r * local).normalized);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var k = TanHalf;
            return new Vector3((l.x / (l.z * k * aspect) + 1) * 0.5f * Screen.width, (l.y / (l.z * k) + 1) * 0.5f * Screen.height, l.z);
        }
    }

    public static class RectTransformUtility
    {
        // No camera means a screen-space overlay canvas, where screen and world coincide.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            if (cam == null)
            {
                // Unity intersects a forward ray with the rect's plane, but this takes the rect's
                // own z, so a tilted rect gets a point off its plane.
                worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
                return true;
            }
            var ray = cam.ScreenPointToRay(screenPoint);
            var n = rect.rotation * Vector3.forward;
            var denom = Vector3.Dot(ray.direction, n);
            if (Math.Abs(denom) < 1e-6f) return false;
            var t = Vector3.Dot(rect.position - ray.origin, n) / denom;
            if (t < 0) return false;
            worldPoint = ray.origin + ray.direction * t;
            return true;
        }
    }
}
