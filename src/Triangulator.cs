/*
 * Works by ear clipping. Triangulate orders the vertex indices counter-clockwise using the signed
 * Area, then walks the ring looking for an ear. Snip rejects reflex or degenerate corners and any
 * corner whose triangle holds another remaining vertex, which InsideTriangle checks. Each ear
 * emits three indices and is removed from the ring. Fewer than three points give an empty array,
 * and a ring with no ear found gives the triangles found so far.
 */
using System.Collections.Generic;
using UnityEngine;

// Triangulator
// This class is used to triangulate simple polygons - concave or convex - without holes or double coindident verticies
//
// Input: A UnityEngine.Vector2[] with each element being a 2D vertex defining a polygon (in a clockwise or counter clockwise order)
// Output: An triangle indicies array, where the elements are in the range [0,(polygonVertexCount -1)] and mod 3 == 0 (defining a triangle set)

public class Triangulator
{
    private List<Vector2> m_points = new List<Vector2>();

    public Triangulator(Vector2[] points)
    {
        m_points = new List<Vector2>(points);
    }


    public int[] Triangulate()
    {
        List<int> indices = new List<int>();

        int n = m_points.Count;
        if (n < 3)
            return indices.ToArray();

        int[] V = new int[n];
        // A positive shoelace area means counter-clockwise, so indices stay in order; otherwise
        // they are reversed so Snip's convexity test always sees a counter-clockwise ring.
        if (Area() > 0)
        {
            for (int v = 0; v < n; v++)
                V[v] = v;
        }
        else
        {
            for (int v = 0; v < n; v++)
                V[v] = (n - 1) - v;
        }

        int nv = n;
        // count is a watchdog: after 2·nv steps without clipping an ear, as with self-intersecting
        // input, the loop gives up and returns what it has.
        int count = 2 * nv;
        int m = 0;

        for(int v = nv-1; nv > 2; )
        {
            if ((count--) <= 0)
                return indices.ToArray();

            // u, v and w are consecutive ring positions wrapping to 0; v starts at nv-1, so the
            // first candidate is u=nv-1, v=0, w=1.
            int u = v;
            if (nv <= u)
                u = 0;

            v = u + 1;
            if (nv <= v)
                v = 0;

            int w = v + 1;
            if (nv <= w)
                w = 0;

            if (Snip(u,v,w,nv,V))
            {
                int a,b,c,s,t;
                a = V[u];
                b = V[v];
                c = V[w];
                indices.Add(a);
                indices.Add(b);
                indices.Add(c);
                m++;
                // Removing ring position v shifts later entries down one; the ring shrinks and the
                // watchdog restarts.
                for (s = v, t = v + 1; t < nv; s++,t++ )
                {
                    V[s] = V[t];
                }
                nv--;
                count = 2 * nv;
            }
        }

        // Reversing the whole list reverses each triangle's index order, so output triangles wind
        // opposite to the counter-clockwise ears.
        indices.Reverse();
        return indices.ToArray();
    }

    private float Area()
    {
        int n = m_points.Count;

        float A = 0.0f;

        for (int p = n - 1, q = 0; q < n; p = q++)
        {
            Vector2 pVal = m_points[p];
            Vector2 qVal = m_points[q];

            A += pVal.x * qVal.y - qVal.x * pVal.y;
        }

        return (A * 0.5f);
    }

    private bool Snip(int u, int v, int w, int n, int[] V)
    {
        int p;
        Vector2 A = m_points[V[u]];
        Vector2 B = m_points[V[v]];
        Vector2 C = m_points[V[w]];

        // The 2D cross product of AB and AC must exceed Mathf.Epsilon; zero or negative means a
        // collinear or reflex corner, which can't be an ear.
        if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x))))       
            return false;

        for (p = 0; p < n; p++)
        {
            if ((p == u) || (p == v) || (p == w))
                continue;

            Vector2 P = m_points[V[p]];

            if (InsideTriangle(A, B, C, P))
                return false;
        }

        return true;
    }

    private bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P)
    {
        float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
        float cCROSSap, bCROSScp, aCROSSbp;

        ax = C.x - B.x; ay = C.y - B.y;
        bx = A.x - C.x; by = A.y - C.y;
        cx = B.x - A.x; cy = B.y - A.y;
        apx = P.x - A.x; apy = P.y - A.y;
        bpx = P.x - B.x; bpy = P.y - B.y;
        cpx = P.x - C.x; cpy = P.y - C.y;

        aCROSSbp = ax * bpy - ay * bpx;
        cCROSSap = cx * apy - cy * apx;
        bCROSScp = bx * cpy - by * cpx;

        // P counts as inside when all three edge cross products are non-negative, so a vertex
        // lying on an edge or corner also blocks the ear.
        return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
    }
    
}
