/*
 * Draws a solution path from a list of drag positions, starting at a chosen index. UpdateArrow1
 * resamples the path into evenly spaced dots with start and end arrow markers, plus a marker at
 * each raw position. UpdateArrow2 feeds a thinned copy of the path to the LineRenderer, with
 * start, end and dot prefabs along it. Both skip the work when fromIndex equals lastDragIndex and
 * clear earlier spawns through CleanUp before rebuilding. Every instantiated transform goes into
 * objects so the next CleanUp destroys it.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine.Assertions;
using DigIt;

public class SolutionScript : MonoBehaviour {
	public Transform startPrefab;
	public Transform dotPrefab;
	public Transform endPrefab;
	public LineRenderer line;
	public Transform startTRN;
	public Transform endTRN;
	public Transform linePointPrefab;

	/// <summary>
	/// Owns every spawned marker; CleanUp destroys them all and empties the list.
	/// </summary>
	public List<Transform> objects = new List<Transform>();
	private const float zPos = -0.7f;
	private int progress = 0;
	[HideInInspector]
	public int lastDragIndex = -1;
	
	// Use this for initialization
	private void Start () {
		CleanUp ();
	}
	
	/// <summary>
	/// UpdateArrow1 passes false, which keeps the line's position count as it was; the start and
	/// end markers are hidden only when assigned.
	/// </summary>
	public void CleanUp(bool reset = true) {
		line.gameObject.SetActive (false);
		for (int i = 0; i < objects.Count; ++i) {
			Destroy (objects[i]. gameObject);
		}
		objects.Clear ();
		lastDragIndex = -1;

		if (reset)
			line.positionCount = 0;
		if (startTRN != null)
					startTRN.gameObject.SetActive (false);
		if (endTRN != null)
					endTRN.gameObject.SetActive (false);
	}
	
	public void UpdateArrow1 (List<DragPos> dragList, int fromIndex) {

		if (fromIndex == lastDragIndex)
			return;
		CleanUp (false);

		float totalDistance = 0f;
		int fromIndexTrue = -1;
	
		// When fromIndex is at or past the end, the old path is only cleared, yet lastDragIndex is
		// still recorded below. This test also keeps an empty list from reaching dragList[0].
		if (fromIndex < dragList.Count) {
			line.gameObject.SetActive (true);
			// collect all points
			List<Vector2> hiPointCollection = new List<Vector2>();
			Vector2 prevPoint = dragList [0].ToVector2 ();
			hiPointCollection.Add(prevPoint);
			for (int i = 0; i < dragList.Count; ++i) {
				// Records where dragList[fromIndex] lands in the dense list, meaning the first
				// point added after this moment. If that point is skipped as too close, this
				// becomes the next point that is added.
				if (i == fromIndex) {
					fromIndexTrue = hiPointCollection.Count;
				}
				Vector2 point = dragList[i].ToVector2 ();
				Vector2 diff = point - prevPoint;
				// Positions within 0.01 of the last accepted point are dropped entirely.
				if (diff.magnitude > 0.01f) {
					Vector2 diffN = diff.normalized * 0.1f;
					// This adds floor(length)*10 - 1 points spaced 0.1 apart. A 2.35-long segment
					// gets points at 0.1 to 1.9, then the real point at 2.35; segments shorter
					// than 1 get none.
					for (int j = 1; j < Mathf.FloorToInt (diff.magnitude) * 10; ++j) {
						// add interpolation
						hiPointCollection.Add (prevPoint + j * diffN);
					}
					totalDistance += diff.magnitude;
					prevPoint = point;
					// then add the real point
					hiPointCollection.Add (prevPoint);
				}
			}
		
			float length = 2f;
			// The dot spacing starts at 2 and grows by remainder/2. For a total of 7,
			// floor(3.5)=3, so the remainder is 1 and the spacing becomes 2.5.
			float remainder = totalDistance - length * Mathf.FloorToInt (totalDistance / length);
			length += remainder / length;
		
			List<Vector2> pointCollection = new List<Vector2>();
			prevPoint = hiPointCollection [0];
			pointCollection.Add (prevPoint);
			++progress;
			// A dense point is kept only once it is more than the spacing from the last kept
			// point. The last dense point is left out here, and fromIndexTrue is remapped into the
			// kept list when the loop passes it.
			for (int i = 0; i < hiPointCollection.Count-1; ++i) {
				Vector2 point = hiPointCollection[i];
				Vector2 diff = point - prevPoint;
				if (i == fromIndexTrue)
					fromIndexTrue = pointCollection.Count;
				if (diff.magnitude > length) {
					prevPoint = point;
					pointCollection.Add (point);
				}
			}
	
			Vector2 lfd = dragList [dragList.Count-1].ToVector2 ();		// do a sanity for the final point
			bool last = true;
			// The final drag point is added only if it does not turn back: with a previous step of
			// (1,0) and a final step of (-0.5,0.2) the dot is -0.5, so the point is dropped.
			if (pointCollection.Count > 1) {
				Vector2 pd1 = pointCollection [pointCollection.Count - 2];		// the one before the previous
				Vector2 pd = pointCollection [pointCollection.Count - 1];		// the actual previous
				Vector2 vector1 = pd - pd1;					// the vector to that point
				Vector2 vector2 = lfd - pd;					// the vector for the new point, to potentially add
				float dot = Vector2.Dot (vector1,vector2);	// will be negative if it backtracks
				last = dot >= 0f;							// also add if headed in the same direction
			}
			if (last) {
				pointCollection.Add (lfd);
			}
			// The start marker sits on the raw drag position, not on a resampled point.
			Vector2 dfp = dragList [fromIndex].ToVector2 ();
			startTRN.position = new Vector3 (dfp.x,dfp.y,zPos);
			startTRN.gameObject.SetActive (true);
			// The end arrow needs two points to take its angle from; with fewer points it stays
			// hidden.
			if (pointCollection.Count > 1) {
				Vector2 lfp = pointCollection [pointCollection.Count - 1];
				endTRN.position = new Vector3 (lfp.x,lfp.y,zPos);
				Vector2 lfp1 = pointCollection [pointCollection.Count - 2];
				endTRN.eulerAngles = new Vector3(0f,0f,RSMath.GetAngle(lfp.x - lfp1.x, lfp.y - lfp1.y));
				endTRN.gameObject.SetActive (true);
			}
			for (int i = 0; i < pointCollection.Count; ++i) {
				if (i >= fromIndexTrue) {
					Transform dot = Instantiate(dotPrefab);
					dot.position = new Vector3 (pointCollection [i].x, pointCollection [i].y, zPos);
					dot.SetParent (transform);
					objects.Add (dot);
				}
			}
			// A line-point marker goes on every raw position from fromIndex on, at z -1 and
			// parented under the line.
			for (int i = 0; i < dragList.Count; ++i) {
				if (i >= fromIndex) {
					Transform tmp = Instantiate (linePointPrefab);
					tmp.SetParent (line.transform);
					Vector2 pnt = dragList[i].ToVector2 ();
					tmp.position = new Vector3(pnt.x, pnt.y, -1f);
					objects.Add (tmp);
				}
			}
		}
		lastDragIndex = fromIndex;
	}
	
	public void UpdateArrow2 (List<DragPos> dragList, int fromIndex) {

		if (fromIndex == lastDragIndex)
			return;
		// A full CleanUp, which also zeroes the line's position count before it is rebuilt.
		CleanUp ();

		if (fromIndex < dragList.Count) {
			line.gameObject.SetActive (true);
			line.positionCount = dragList.Count - fromIndex;

			for (int idx = fromIndex; idx < dragList.Count; ++idx) {
				line.SetPosition (idx - fromIndex, dragList[idx].ToVector2());
			}

			float distMin = 1.2f;
			int iLast = Mathf.Max (0, dragList.Count-1);
			Vector2 last = dragList [iLast].ToVector2 ();
			Vector2 point = dragList [fromIndex].ToVector2 ();
			List<Vector2> pointCollection = new List<Vector2>();
			pointCollection.Add (last);

			// This walks backwards from the last position and keeps points more than 1.2 apart, so
			// the collection runs from the path's end to its start.
			for (int j = dragList.Count-1; j > fromIndex; --j) {
				point = dragList [j].ToVector2 ();
				float dist = (point - last).magnitude;
				if (dist > distMin) {
					last = point;
					pointCollection.Add (last);
				}
			}
			point = dragList [fromIndex].ToVector2();
			pointCollection.Add (point);

			// A kept point within 1.2 of the start is removed so the start does not crowd it. When
			// fromIndex is the last index, both entries coincide and one is dropped, leaving a
			// single point that gets only the start prefab.
			if (pointCollection.Count-2 >= 0) {
				if ((pointCollection[pointCollection.Count-2]-point).magnitude < distMin) {
					pointCollection.RemoveAt(pointCollection.Count-2);
				}
			}

			line.positionCount = pointCollection.Count;

			for (int j = 0; j < pointCollection.Count; ++j) {
				// The last entry is the path start, the first entry is the path end, rotated to
				// point from its neighbour toward it, and every third index in between gets a dot.
				if (j == pointCollection.Count-1) {
					Transform s = Instantiate(startPrefab);
					s.position = new Vector3 (pointCollection [j].x, pointCollection [j].y, -0.5f);
					objects.Add(s);
				}
				else
				if (j == 0) {
					Transform s = Instantiate(endPrefab);
					s.position = new Vector3 (pointCollection [j].x, pointCollection [j].y, -0.5f);
					int k = j+1;
					if (k > pointCollection.Count-1)
						k = pointCollection.Count-1;
					s.eulerAngles = new Vector3(0f,0f,RSMath.GetAngle(pointCollection[j].x - pointCollection[k].x, pointCollection[j].y - pointCollection[k].y));
					objects.Add (s);
				}
				else
				if (j % 3 == 0) {
					Transform d = Instantiate(dotPrefab);
					d.position = new Vector3 (pointCollection [j].x, pointCollection [j].y, -0.5f);
					objects.Add(d);
				}
				line.SetPosition(j,pointCollection[j]);
			}
		}
		lastDragIndex = fromIndex;
	}
}
