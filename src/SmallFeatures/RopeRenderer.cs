/*
 * Draws a sagging rope between two transforms as a quadratic Bezier curve sampled into the
 * LineRenderer. The curve is redrawn in LateUpdate, after the frame's Update calls have moved the
 * endpoints.
 */
using UnityEngine;

namespace DorraVan._Source.SmallFeatures
{
    [RequireComponent(typeof(LineRenderer))]
    public class RopeRenderer : MonoBehaviour
    {
        [Header("Points")]
        public Transform startPoint;
        public Transform endPoint; 

        [Header("Rope Settings")]
        public int segments = 20; 
        public float sagAmount = 0.5f; 

        private LineRenderer line;

        void Awake()
        {
            line = GetComponent<LineRenderer>();
            // segments is read only here for the point count.
            line.positionCount = segments;
        }

        void LateUpdate()
        {
            DrawRope();
        }

        void DrawRope()
        {
            Vector3 start = startPoint.position;
            Vector3 end = endPoint.position;

            // The control point sits sagAmount below the chord's midpoint, and the curve dips half
            // as far: with a sag of 0.5, the middle of the rope is 0.25 below.
            Vector3 controlPoint = (start + end) / 2;
            controlPoint.y -= sagAmount;

            for (int i = 0; i < segments; i++)
            {
                // t runs from 0 to 1 inclusive, so segments must be at least 2; with 20 the step
                // is 1/19.
                float t = (float)i / (segments - 1);
                Vector3 point = CalculateBezierPoint(t, start, controlPoint, end);
                line.SetPosition(i, point);
            }
        }

        Vector3 CalculateBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2)
        {
            return Mathf.Pow(1 - t, 2) * p0 + 2 * (1 - t) * t * p1 + Mathf.Pow(t, 2) * p2;
        }
    }
}
