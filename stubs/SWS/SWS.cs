// Stand-in for the Simple Waypoint System asset (PathManager, BezierPathManager, splineMove, navMove): only what src/ calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SWS
{
    /// <summary>A path: its waypoints in order.</summary>
    public class PathManager : MonoBehaviour
    {
        public Transform[] waypoints = new Transform[0];
    }

    /// <summary>A control point of a bezier path; wp is its waypoint.</summary>
    [Serializable]
    public class BezierPoint
    {
        public Transform wp;
    }

    /// <summary>A bezier path: its control points besides the waypoints.</summary>
    public class BezierPathManager : PathManager
    {
        public List<BezierPoint> bPoints = new List<BezierPoint>();
    }

    /// <summary>
    /// What splineMove and navMove share here: the object walks pathContainer's waypoints in a loop
    /// at speed units a second, unless paused.
    /// </summary>
    public abstract class WalkerBase : MonoBehaviour
    {
        public PathManager pathContainer;
        public float speed = 5f;

        private int m_next;
        private bool m_paused;

        /// <summary>Whether the walker is paused (read by a host).</summary>
        public bool isPaused { get { return m_paused; } }

        public void ChangeSpeed(float value)
        {
            speed = value;
        }

        /// <summary>Stops walking until further notice.</summary>
        public void Pause(float seconds = 0f)
        {
            m_paused = true;
        }

        protected virtual void Update()
        {
            if (m_paused) return;
            if (pathContainer == null || pathContainer.waypoints.Length == 0) return;

            if (m_next >= pathContainer.waypoints.Length) m_next = 0;
            Vector3 target = pathContainer.waypoints[m_next].position;
            Vector3 toTarget = target - transform.position;
            float step = speed * Time.deltaTime;
            if (toTarget.magnitude <= step)
            {
                transform.position = target;
                m_next = (m_next + 1) % pathContainer.waypoints.Length;
            }
            else
            {
                transform.position += toTarget.normalized * step;
            }
        }
    }

    /// <summary>Walks a path along its spline.</summary>
    public class splineMove : WalkerBase { }

    /// <summary>Walks a path by navigation (here straight from waypoint to waypoint).</summary>
    public class navMove : WalkerBase { }
}
