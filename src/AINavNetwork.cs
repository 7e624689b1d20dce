/*
 * Holds a hand-placed graph of navigation points and answers AI queries over it: the nearest
 * usable point to a position, a random neighbour, or the next point in array order. Connections
 * are stored as Transforms, so GetRandomConnection maps one back to its NavPoint by matching
 * positions. OnDrawGizmos draws the points and links in the editor and copies each Transform's
 * name into the point's name field.
 */
using UnityEngine;

public class AINavNetwork : MonoBehaviour {

	public NavPoint[] navPoints;
	public Color navPathColor = Color.cyan;
	public bool showLabels = true;
	public bool drawNavPoints = true;

	public NavPoint FindClosestNavPoint(Vector3 point, NavPoint excludeNavPoint=null) {
		if(navPoints.Length == 0) {
			Debug.Log("No navPoints set!");
			return null;
		}
		
		// A single point is returned without the exclude, null-transform or connectionOnly checks
		// below.
		if(navPoints.Length == 1) {
			return navPoints[0];
		}

		float currentClosestDistance = Mathf.Infinity;
		int currentClosestId = -1;

		for(int i=0; i<navPoints.Length; ++i)  {
			if(navPoints[i] == excludeNavPoint) {
				continue;
			}
			if(navPoints[i].trans == null) {
				continue;
			}
			// Points marked connectionOnly can be reached as a connection but are never chosen as
			// nearest.
			if(navPoints[i].connectionOnly) {
				continue;
			}

			float distance = Vector3.Distance(point, navPoints[i].trans.position);
			
			if(distance < currentClosestDistance) {
				currentClosestId = i;
				currentClosestDistance = distance;
			}
		}

		if(currentClosestId == -1) {
			Debug.Log ("No navPoint found?!");
			return null;
		}
		else {
			return navPoints[currentClosestId];
		}
	}

	public NavPoint GetRandomConnection(NavPoint navPoint) {
		if(navPoint.connections.Length == 0) {
			return null;
		}

		int randomConnectionId = Random.Range(0, navPoint.connections.Length);

		foreach(NavPoint np in navPoints) {
			// Matching uses exact position, so the first NavPoint whose transform sits at the
			// chosen connection's position is returned. If none matches, the result is null.
			if(np.trans != null && np.trans.position == navPoint.connections[randomConnectionId].position) {
				return np;
			}
		}

		return null;
	}


	/// <summary>
	/// Returns the point at the next array index; the last point maps to the one before it. A point
	/// not in the array is returned unchanged.
	/// </summary>
	public NavPoint GetNextConnection(NavPoint navPoint) {
		for(int i=0; i<navPoints.Length; ++i) {
			if(navPoints[i] == navPoint) {
				int nextPoint = i+1;

				if(nextPoint == navPoints.Length) {
					nextPoint = i-1;
				}

				// A computed index of 0 or less becomes 1, so index 0 is never returned. With four
				// points, index 3 maps to 2.
				if(nextPoint <= 0) {
					nextPoint = 1;
				}

				return navPoints[nextPoint];
			}
		}

		return navPoint;
	}
 
	void OnDrawGizmos () {
		if(!drawNavPoints) {
			return;
		}

		Gizmos.color = navPathColor;

		foreach(NavPoint navPoint in navPoints) {
			if(navPoint.trans == null) {
				continue;
			}

			navPoint.name = navPoint.trans.name;

			Gizmos.DrawSphere(navPoint.trans.position, navPoint.reachDist);

			foreach(Transform conn in navPoint.connections) {
				if(conn == null) {
					continue;
				}
				// The ray covers 1/2.1 of the link, a bit under half, so a two-way connection
				// shows as two strokes that almost meet in the middle.
				Gizmos.DrawRay(navPoint.trans.position, (conn.position-navPoint.trans.position)/2.1f);
			}
		}
	}
}
