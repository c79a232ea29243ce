/*
 * Holds the four control points of a cubic Bézier curve and evaluates it in Bernstein form. It
 * draws the curve as a gizmo when selected and samples it into an evenly spaced path.
 */
using UnityEngine;

namespace ValroNex.Common.Bezier {
    
    public class Bezier : MonoBehaviour {
        
        public Vector3[] points = new Vector3[4];

        public Vector3 Evaluate(float t)
        {
            float invT = (1 - t);
            // At t = 0.5 the four weights are 0.125, 0.375, 0.375 and 0.125.
            return invT * invT * invT * points[0] + 3 * t * invT * invT * points[1] + 3 * t * t * invT * points[2] + t * t * t * points[3];
        }

        public void OnDrawGizmosSelected() {
            Gizmos.color = Color.green;
            for (int i = 1; i < 50; ++i) {
                float prevT = (i - 1) / 49.0f;
                float t = i / 49.0f;
                Gizmos.DrawLine(Evaluate(prevT), Evaluate(t));
            }
        }

        public Vector3[] GetPath(int count = 10){
            Vector3[] path = new Vector3[count];
            for (int i = 0; i < count; i++)
            {
                // Samples run from t = 0 to t = 1 inclusive; a count of 10 gives steps of 1/9.
                path[i] = Evaluate((float)i / (count - 1));
            }
            return path;
        }

        public virtual void ChangePoint(int index, Vector3 value) {
            if(points.Length > index) {
                points[index] = value;
            }
        }
    }
}
