// Small working replacement of Simple Waypoint System (SWS), written from the game's calls: a path of
// waypoints and a mover that runs along its straight lines at `speed` units a second, turned to face
// its way, and stops at the last point.
using System;
using System.Linq;
using UnityEngine;

namespace SWS {
    public class PathManager : MonoBehaviour {
        public Transform[] waypoints;
    }

    public class splineMove : MonoBehaviour {
        public PathManager pathContainer;
        public float speed = 5;
        /// <summary>The last waypoint passed.</summary>
        public int currentPoint;
        bool moving, paused;
        float pauseLeft, along;

        public Vector3[] waypoints => pathContainer == null ? new Vector3[0] : pathContainer.waypoints.Select(w => w.position).ToArray();

        /// <summary>A path set before Start starts the move by itself.</summary>
        void Start() {
            if (pathContainer != null) StartMove();
        }

        public void StartMove() {
            moving = true;
            paused = false;
            GoToWaypoint(0);
        }

        public void GoToWaypoint(int index) {
            currentPoint = index;
            along = 0;
            Place();
        }

        /// <summary>0 pauses until Resume.</summary>
        public void Pause(float seconds = 0) { paused = true; pauseLeft = seconds; }
        public void Resume() => paused = false;
        public void Stop() => moving = false;
        public void ChangeSpeed(float value) => speed = value;

        void Update() {
            if (!moving) return;
            if (paused && (pauseLeft <= 0 || (pauseLeft -= Time.deltaTime) > 0)) return;
            paused = false;
            var points = waypoints;
            float step = speed * Time.deltaTime;
            while (currentPoint < points.Length - 1) {
                float length = Vector3.Distance(points[currentPoint], points[currentPoint + 1]);
                if (along + step < length) { along += step; break; }
                step -= length - along;
                currentPoint++;
                along = 0;
            }
            if (currentPoint >= points.Length - 1) moving = false;
            Place();
        }

        void Place() {
            var points = waypoints;
            if (points.Length == 0) return;
            int i = Math.Min(currentPoint, points.Length - 1);
            transform.position = points[i];
            if (i + 1 >= points.Length) return;
            Vector3 way = points[i + 1] - points[i];
            transform.position = points[i] + way * (along / way.magnitude);
            transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(way.y, way.x) * Mathf.Rad2Deg);
        }
    }
}
