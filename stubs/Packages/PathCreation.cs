// Stand-in for the PathCreation package: a PathCreator holds its path as a polyline of local points, and
// VertexPath does the real distance math on it in world space (length, point at distance, closest distance).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathCreation
{
    public enum EndOfPathInstruction { Loop, Reverse, Stop }

    public class PathCreator : MonoBehaviour
    {
        /// <summary>The path's points in the creator's local space, in order.</summary>
        public List<Vector3> points = new List<Vector3>();

        /// <summary>
        /// Each access builds a new VertexPath from the current points, joined by straight segments
        /// in world space, whereas the package samples the path from a Bézier curve.
        /// </summary>
        public VertexPath path => new VertexPath(points.ConvertAll(p => transform.TransformPoint(p)));
    }

    public class VertexPath
    {
        readonly List<Vector3> points;
        readonly float[] distances;

        public VertexPath(List<Vector3> worldPoints)
        {
            points = worldPoints;
            distances = new float[points.Count];
            for (int i = 1; i < points.Count; i++)
                distances[i] = distances[i - 1] + Vector3.Distance(points[i - 1], points[i]);
        }

        public int NumPoints => points.Count;
        public float length => points.Count == 0 ? 0f : distances[^1];
        public Vector3 GetPoint(int index) => points[index];

        public Vector3 GetPointAtDistance(float distance, EndOfPathInstruction end = EndOfPathInstruction.Loop)
        {
            if (points.Count == 0)
                return Vector3.zero;
            float len = length;
            if (len <= 0f)
                return points[0];
            switch (end)
            {
                case EndOfPathInstruction.Loop:
                    distance = Mathf.Repeat(distance, len);
                    break;
                case EndOfPathInstruction.Reverse:
                    distance = Mathf.PingPong(distance, len);
                    break;
                default:
                    distance = Mathf.Clamp(distance, 0f, len);
                    break;
            }
            for (int i = 1; i < points.Count; i++)
                if (distance <= distances[i])
                {
                    float segment = distances[i] - distances[i - 1];
                    float t = segment <= 0f ? 0f : (distance - distances[i - 1]) / segment;
                    return Vector3.Lerp(points[i - 1], points[i], t);
                }
            return points[^1];
        }

        public Vector3 GetPointAtTime(float t, EndOfPathInstruction end = EndOfPathInstruction.Loop) => GetPointAtDistance(t * length, end);

        /// <summary>The distance along the path of the path point nearest to p.</summary>
        public float GetClosestDistanceAlongPath(Vector3 p)
        {
            if (points.Count < 2)
                return 0f;
            float best = float.MaxValue, bestDistance = 0f;
            for (int i = 1; i < points.Count; i++)
            {
                Vector3 a = points[i - 1], b = points[i];
                Vector3 ab = b - a;
                float t = ab.sqrMagnitude <= 0f ? 0f : Mathf.Clamp01(Vector3.Dot(p - a, ab) / ab.sqrMagnitude);
                float d = (a + ab * t - p).sqrMagnitude;
                if (d < best)
                {
                    best = d;
                    bestDistance = distances[i - 1] + ab.magnitude * t;
                }
            }
            return bestDistance;
        }

        public Vector3 GetClosestPointOnPath(Vector3 p) => GetPointAtDistance(GetClosestDistanceAlongPath(p), EndOfPathInstruction.Stop);
    }
}

namespace PathCreation.Examples
{
    /// <summary>
    /// Holds only the two fields: unlike the package's PathFollower, which moves its transform
    /// along the path in Update, this one moves nothing.
    /// </summary>
    public class PathFollower : MonoBehaviour
    {
        public PathCreator pathCreator;
        public float speed = 5f;
    }
}
