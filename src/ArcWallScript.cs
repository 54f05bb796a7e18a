/*
 * Builds a curved wall segment in one Setup call: a mesh spanning angles 0 to arcAngle in radians,
 * 0.6 either side of radius, plus a PolygonCollider2D outline of the same ring segment. The mesh
 * is an eight-vertex cap at each end and five strips swept along the arc that trace the wall's
 * cross-section, which has a small chamfer at both corners on the negative-z side. CleanUp frees
 * the mesh and needs Setup to have run first.
 */
using UnityEngine;

public class ArcWallScript : MonoBehaviour
{
	private Mesh mesh;

	public void Setup (float radius, float arcAngle)
	{
		MeshFilter mf = GetComponent<MeshFilter> ();
		mf.mesh = mesh = new Mesh ();

		// About nine slices per radian, truncated: arcAngle π/2 gives (int)(14.14 + 1) = 15 slices
		// and 16 angle steps, and any arcAngle from 0 to just under 1/9 gives one slice.
		int slices = (int)(9 * arcAngle + 1);
		int nLayers = 5;
		// Two vertices per angle step for each of the five strips, plus eight per cap: 15 slices
		// need 2*16*5 + 16 = 176.
		Vector3[] vertices = new Vector3[2 * (slices + 1) * nLayers + 16];
		Vector3[] normals = new Vector3[2 * (slices + 1) * nLayers + 16];
		// Two triangles per slice per strip, plus six triangles (18 indices) for each cap.
		int[] triangles = new int[2 * slices * nLayers * 3 + 36];
		float innerRadius = radius - 0.6f;
		float outerRadius = radius + 0.6f;
		int count = 0;
		int triCount = 0;
		float height = 4.5f;
		// With tt = 0.5 the chamfer drops 0.07 in z and insets 0.168 in radius (w = 1.2), so the
		// bottom face at z = -4.5 spans innerRadius + 0.168 to outerRadius - 0.168.
		float heightPerLayer = 0.28f / 2;
		Vector2[] polyColliderPoints = new Vector2[(slices + 1) * 2];

		float angle;
		float outer;
		float inner;
		float x;
		float y;
		float z;
		float xInner;
		float xOuter;

		float w = outerRadius - innerRadius;
		float tt = 0.5f;

		// static
		float arcStartAngle = 0f;

		// walls, first rim
		int base0 = count;
		// Cap profile at angle 0: outer and inner top at z = height, outer and inner side where
		// the chamfer starts, the two inset points at that depth, and the two inset points on the
		// bottom face.
		vertices [count] = new Vector3 (outerRadius * Mathf.Cos (arcStartAngle), outerRadius * Mathf.Sin (arcStartAngle), height);
		normals [count] = -Vector3.left;
		count++;
		int inner0 = count;
		vertices [count] = new Vector3 (innerRadius * Mathf.Cos (arcStartAngle), innerRadius * Mathf.Sin (arcStartAngle), height);
		normals [count] = -Vector3.left;
		count++;
		int inner1 = count;
		vertices [count] = new Vector3 (innerRadius * Mathf.Cos (arcStartAngle), innerRadius * Mathf.Sin (arcStartAngle), -height + heightPerLayer * tt);
		normals [count] = -Vector3.left;
		count++;
		int base1 = count;
		vertices [count] = new Vector3 (outerRadius * Mathf.Cos (arcStartAngle), outerRadius * Mathf.Sin (arcStartAngle), -height + heightPerLayer * tt);
		normals [count] = -Vector3.left;
		count++;

		int outer2 = count;
		vertices [count] = new Vector3 ((outerRadius - heightPerLayer * w) * Mathf.Cos (arcStartAngle), (outerRadius - heightPerLayer * w) * Mathf.Sin (arcStartAngle), -height + heightPerLayer * tt);
		normals [count] = -Vector3.left;
		count++;
		int inner2 = count;
		vertices [count] = new Vector3 ((innerRadius + heightPerLayer * w) * Mathf.Cos (arcStartAngle), (innerRadius + heightPerLayer * w) * Mathf.Sin (arcStartAngle), -height + heightPerLayer * tt);
		normals [count] = -Vector3.left;
		count++;

		int outer1 = count;
		vertices [count] = new Vector3 ((outerRadius - heightPerLayer * w) * Mathf.Cos (arcStartAngle), (outerRadius - heightPerLayer * w) * Mathf.Sin (arcStartAngle), -height);
		normals [count] = -Vector3.left;
		count++;
		int outer0 = count;
		vertices [count] = new Vector3 ((innerRadius + heightPerLayer * w) * Mathf.Cos (arcStartAngle), (innerRadius + heightPerLayer * w) * Mathf.Sin (arcStartAngle), -height);
		normals [count] = -Vector3.left;
		count++;

		// Six triangles fill that profile: two for the tall rectangle, one per chamfer corner, and
		// two for the band between the inset points.
		triangles [triCount++] = base0;
		triangles [triCount++] = inner0;
		triangles [triCount++] = inner1;
		triangles [triCount++] = base0;
		triangles [triCount++] = inner1;
		triangles [triCount++] = base1;
		triangles [triCount++] = base1;
		triangles [triCount++] = outer2;
		triangles [triCount++] = outer1;
		triangles [triCount++] = outer2;
		triangles [triCount++] = inner2;
		triangles [triCount++] = outer0;
		triangles [triCount++] = outer2;
		triangles [triCount++] = outer0;
		triangles [triCount++] = outer1;
		triangles [triCount++] = inner2;
		triangles [triCount++] = inner1;
		triangles [triCount++] = outer0;


		// Second rim
		float lastAngle = arcAngle;
		base0 = count;
		vertices [count] = new Vector3 (outerRadius * Mathf.Cos (lastAngle), outerRadius * Mathf.Sin (lastAngle), height);
		normals [count] = -Vector3.left;
		count++;
		inner0 = count;
		vertices [count] = new Vector3 (innerRadius * Mathf.Cos (lastAngle), innerRadius * Mathf.Sin (lastAngle), height);
		normals [count] = -Vector3.left;
		count++;
		inner1 = count;
		vertices [count] = new Vector3 (innerRadius * Mathf.Cos (lastAngle), innerRadius * Mathf.Sin (lastAngle), -height + heightPerLayer * tt);
		normals [count] = -Vector3.left;
		count++;
		base1 = count;
		vertices [count] = new Vector3 (outerRadius * Mathf.Cos (lastAngle), outerRadius * Mathf.Sin (lastAngle), -height + heightPerLayer * tt);
		normals [count] = -Vector3.left;
		count++;
		outer2 = count;
		vertices [count] = new Vector3 ((outerRadius - heightPerLayer * w) * Mathf.Cos (lastAngle), (outerRadius - heightPerLayer * w) * Mathf.Sin (lastAngle), -height + heightPerLayer * tt);
		normals [count] = -Vector3.left;
		count++;
		inner2 = count;
		vertices [count] = new Vector3 ((innerRadius + heightPerLayer * w) * Mathf.Cos (lastAngle), (innerRadius + heightPerLayer * w) * Mathf.Sin (lastAngle), -height + heightPerLayer * tt);
		normals [count] = -Vector3.left;
		count++;
		outer1 = count;
		vertices [count] = new Vector3 ((outerRadius - heightPerLayer * w) * Mathf.Cos (lastAngle), (outerRadius - heightPerLayer * w) * Mathf.Sin (lastAngle), -height);
		normals [count] = -Vector3.left;
		count++;
		outer0 = count;
		vertices [count] = new Vector3 ((innerRadius + heightPerLayer * w) * Mathf.Cos (lastAngle), (innerRadius + heightPerLayer * w) * Mathf.Sin (lastAngle), -height);
		normals [count] = -Vector3.left;
		count++;
		// The same triangles as the first cap with each winding reversed, so this cap faces the
		// opposite way.
		triangles [triCount++] = base0;
		triangles [triCount++] = inner1;
		triangles [triCount++] = inner0;
		triangles [triCount++] = base0;
		triangles [triCount++] = base1;
		triangles [triCount++] = inner1;
		triangles [triCount++] = base1;
		triangles [triCount++] = outer1;
		triangles [triCount++] = outer2;
		triangles [triCount++] = outer2;
		triangles [triCount++] = outer0;
		triangles [triCount++] = inner2;
		triangles [triCount++] = outer2;
		triangles [triCount++] = outer1;
		triangles [triCount++] = outer0;
		triangles [triCount++] = inner2;
		triangles [triCount++] = outer0;
		triangles [triCount++] = inner1;

		// layers
		for (int layer = 0; layer < nLayers; layer++) {
			// The strips walk the profile in order: outer side down to the chamfer, outer chamfer,
			// bottom face, inner chamfer, inner side back up to z = height. xOuter with outer and
			// xInner with inner give each strip's two edges as radius and z. No strip spans the
			// top at z = height.
			switch (layer) {
			case 0:
				outer = height;
				inner = -height + heightPerLayer * tt;
				xOuter = outerRadius;
				xInner = outerRadius;
				break;
			case 1:
				outer = -height + heightPerLayer * tt;
				inner = -height;
				xOuter = outerRadius;
				xInner = outerRadius - heightPerLayer * w;
				break;
			case 2:
				outer = -height;
				inner = -height;
				xOuter = outerRadius - heightPerLayer * w;
				xInner = innerRadius + heightPerLayer * w;
				break;
			case 3:
				outer = -height;
				inner = -height + heightPerLayer * tt;
				xOuter = innerRadius + heightPerLayer * w;
				xInner = innerRadius;
				break;
			case 4:
				outer = -height + heightPerLayer * tt;
				inner = height;
				xOuter = innerRadius;
				xInner = innerRadius;
				break;
			default:
				outer = 0;
				inner = 0;
				xOuter = 0;
				xInner = 0;
				break;
			}

			// all slices for that layer
			for (int globalSlice = 0; globalSlice <= slices; globalSlice++) {
				angle = arcAngle * globalSlice / slices;
					
				vertices [count] = new Vector3 (xOuter * Mathf.Cos (angle), xOuter * Mathf.Sin (angle), outer);
				normals [count] = -Vector3.left;
				count++;
				vertices [count] = new Vector3 (xInner * Mathf.Cos (angle), xInner * Mathf.Sin (angle), inner);
				normals [count] = -Vector3.left;
				count++;

				// Each quad joins this step's pair (count - 2, count - 1) to the next step's pair
				// (count, count + 1), which the next iteration writes; the last step adds none, so
				// no triangle links one strip to the next.
				if (globalSlice < slices) {
					triangles [triCount++] = count - 2;
					triangles [triCount++] = count - 1;
					triangles [triCount++] = count;
					triangles [triCount++] = count - 1;
					triangles [triCount++] = count + 1;
					triangles [triCount++] = count;
				}
			}
		}

		// collider
		for (int globalSlice = 0; globalSlice <= slices; globalSlice++) {
			angle = arcAngle * globalSlice / slices;
			x = Mathf.Cos (angle);
			y = Mathf.Sin (angle);
			polyColliderPoints [globalSlice] = new Vector2 (outerRadius * x, outerRadius * y);
			// Inner points fill from the array's end, so the outline runs out along the outer arc
			// and back along the inner one; with 15 slices, slice 0's inner point lands at index
			// 31. The collider uses the full radii and ignores the chamfer.
			polyColliderPoints [(slices + 1) * 2 - 1 - globalSlice] = new Vector2 (innerRadius * x, innerRadius * y);
		}

		// Vertices are set first, as Unity rejects triangle indices beyond the current vertex
		// count.
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.normals = normals;
		mesh.RecalculateBounds ();
		// Replaces the normals set above; caps and strips share no vertices, so normals are not
		// averaged across their edges.
		mesh.RecalculateNormals ();

		PolygonCollider2D polyCollider = gameObject.GetComponent<PolygonCollider2D> ();
		polyCollider.points = polyColliderPoints;
	}

	public void CleanUp ()
	{
		// Meshes built at runtime are not freed with their GameObject, so this destroys it; called
		// before Setup, mesh is null and this throws.
		mesh.Clear ();
		Destroy (mesh);
	}
}
