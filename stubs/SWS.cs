// Stands in for Simple Waypoint System (SWS): a path of waypoints and a mover along it.
using UnityEngine;

namespace SWS
{
	public class PathManager : MonoBehaviour
	{
		public Transform[] waypoints;
	}

	public class splineMove : MonoBehaviour
	{
		public PathManager pathContainer;
		public float speed = 5f;

		int next = -1;

		// Like SWS with moveToPath off: the object is put on the first waypoint, then goes through the rest.
		public void StartMove()
		{
			transform.position = pathContainer.waypoints[0].position;
			next = 1;
		}

		void Update()
		{
			Transform[] points = pathContainer != null ? pathContainer.waypoints : null;
			if (next < 0 || points == null)
			{
				return;
			}
			float step = speed * Time.deltaTime;
			while (next < points.Length)
			{
				Vector3 to = points[next].position;
				Vector3 gap = to - transform.position;
				if (gap.magnitude > step)
				{
					transform.position += gap.normalized * step;
					return;
				}
				step -= gap.magnitude;
				transform.position = to;
				next++;
			}
			next = -1;
		}
	}
}
