using System;
using System.Collections.Generic;
using UnityEngine;

///<summary>
///Triangulator class.
///This algorithm is a generalization of Mason's ear clipping algorithm
///This algorithm can Triangulate both concave and convex polygons.
///Output triangles are clockwise oriented (right-handed).
///note: Must change the code to output counter-clockwise if using left handed
///</summary>
public class Triangulator
{
    //poly
	private List<Vector2> m_points = new List<Vector2>();
	
    public float area;

	public Triangulator( Vector2[] points )
	{
		m_points = new List<Vector2>( points );	// copy
	}

	public int[] Triangulate()
	{
		var indices = new List<int>();

		int n = m_points.Count;
		// Fewer than three points cannot form a triangle, so an empty index array comes back.
		if( n < 3 )
            return indices.ToArray();

		int[] V = new int[n];
        area = Area();

		// Positive signed area means the points wind counter-clockwise; a negative area walks them
		// in reverse so the ear test always sees one winding.
		if( area > 0 )
		{
			for( int v = 0; v < n; v++ )
				V[v] = v;
		}
		else
		{
			for( int v = 0; v < n; v++ )
				V[v] = ( n - 1 ) - v;
		}
		
		int nVertices = n;
		// Each pass that clips no ear uses up one try. After 2 * nVertices tries without a clip
		// the polygon is taken as degenerate or self-intersecting, and the triangles found so far
		// are returned.
		int count = 2 * nVertices;   //error detection, whether it's too many polygons
		
		for( int v = nVertices - 1; nVertices > 2; )
		{
			if( ( count-- ) <= 0 )
			{
				return indices.ToArray();
			}
			
			//three consecutive vertices in current polygon
			int u = v;
			// The three indices wrap around the remaining vertex count, so u, v and w are always
			// consecutive on the shrinking ring.
			if( nVertices <= u )
				u = 0;		//previous

			v = u + 1;
			if( nVertices <= v)
				v = 0;		//current

			int w = v + 1;
			if( nVertices <= w )
				w = 0;		//next
			
			if( Snip( u, v, w, nVertices, V ) )
			{
                int a = V[u];
                int b = V[v];
                int c = V[w];

				indices.Add(a);
                indices.Add(b);
                indices.Add(c);

				int s, t;
				
				//remove v from current polygon
				for( s = v, t = v + 1; t < nVertices; s++, t++ )
				{
					V[s] = V[t];
				}
				
				nVertices--;

                //resest error detection counter
				count = 2 * nVertices;
			}
		}
        
        // Reversing the whole list flips each triangle's winding as well as the order of the
        // triangles.
        indices.Reverse();

        return indices.ToArray();
	}

	private float Area()
	{
		int n = m_points.Count;
		float areaValue = 0f;
        int p = n - 1;
		int q = 0;
		
		// This is the shoelace sum. For the unit square (0,0),(1,0),(1,1),(0,1) the terms add up
		// to 2, giving an area of 1.
		for( ; q < n; p=q++ )
		{
			Vector2 pval = m_points[p];
			Vector2 qval = m_points[q];
			areaValue += pval.x * qval.y - qval.x * pval.y;
		}
		
		return areaValue * 0.5f;
	}
	
	//this snips each ear
	private bool Snip( int u, int v, int w, int n, int[] V )
	{
		int p;
		Vector2 A = m_points[V[u]];
		Vector2 B = m_points[V[v]];
        Vector2 C = m_points[V[w]];

		// A cross product at or below epsilon means the corner is reflex or collinear, so it
		// cannot be an ear.
		if( Mathf.Epsilon > ( ( ( B.x - A.x ) * ( C.y - A.y ) ) - ( ( B.y - A.y ) * ( C.x - A.x ) ) ) )
        {
            return false;
        }
		
		for( p = 0; p < n; p++ )
		{
			if( (p == u) || (p == v) || (p == w) )
				continue;

			Vector2 P = m_points[V[p]];

			if( InsideTriangle( A, B, C, P ) )
				return false;
		}
		
		return true;
	}

	private bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P)
	{
        // Using barycentric coordinates to determine if P is located inside of the triangle:
        // https://en.wikipedia.org/wiki/Barycentric_coordinate_system#Coordinates_in_a_triangle
        
        float ax = C.x - B.x;   //ax = x3 - x2
        float ay = C.y - B.y;   //ay = y3 - y2
        float bx = A.x - C.x;   //bx = x1 - x3
        float by = A.y - C.y;   //by = y1 - y3
        float cx = B.x - A.x;   //cx = x2 - x1
        float cy = B.y - A.y;   //cy = y2 - y1
        float apx = P.x - A.x;  //apx = x - x1
        float apy = P.y - A.y;  //apy = y - y1
        float bpx = P.x - B.x;  //bpx = x - x2
        float bpy = P.y - B.y;  //bpy = y - y2
        float cpx = P.x - C.x;  //cpx = x - x3
        float cpy = P.y - C.y;  //cpy = y - y3

        // calculate barycentric coordinates
        float aCROSSbp = ax * bpy    - ay * bpx;    //aCROSSbp = ax*bpy - ay*bpx
        float cCROSSap = cx * apy    - cy * apx;    //cCROSSap = cx*apy - cy*apx
        float bCROSSCp = bx * cpy    - by * cpx;

		// Points on an edge count as inside, so a vertex touching the candidate ear blocks it.
		return (aCROSSbp >= 0.0f) && (bCROSSCp >= 0.0f) && (cCROSSap >= 0.0f);
	}
}
