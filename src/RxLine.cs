/*
 * Wraps one LineRenderer, instantiated from a prefab on first use, as a polyline whose points are
 * kept newest-first in a history list. Clear, SetColors and SetSegmentCount call Create when no
 * renderer exists yet, and Create leaves the object hidden. DrawTo keeps a sliding window of the
 * last SegmentCount points, while DrawToEx raises the vertex count instead. Draw and DrawSphere
 * both start from Clear and then add points through DrawToEx, building a two-point segment or a
 * closed ring.
 */
using UnityEngine;
using System.Collections.Generic;

public class RxLine
{
    private GameObject m_line;
    private bool m_visible = true;
    private LineRenderer m_renderer;

    private List<Vector3> m_list = new List<Vector3>() ;

    /// <summary>
    /// Copied from the static default when the instance is constructed, so changing
    /// LINE_SEGMENT_COUNT later only affects new lines and the count that Draw resets to.
    /// </summary>
    private int m_segment_count = LINE_SEGMENT_COUNT;
    public static int LINE_SEGMENT_COUNT = 2;

    private Color m_startc;
    private Color m_endc;

    public bool Visible
    {
        get { return m_visible; }
    }
    private void Create()
    {
        Create(LINE_SEGMENT_COUNT, Color.white, Color.white);
    }

    private void Create(int a_count, Color a_start, Color a_end)
    {

        m_line = (GameObject)GameObject.Instantiate(RxAssetManager.mThis.mPrefabLine, Vector3.zero, Quaternion.identity);

        if (m_line != null)
        {
            m_renderer = (LineRenderer)m_line.GetComponentInChildren(typeof(LineRenderer));
            m_renderer.SetVertexCount(m_segment_count);

            m_segment_count = a_count;
            m_renderer.SetVertexCount(a_count);

            m_startc = a_start;
            m_endc = a_end;
            m_renderer.SetColors(a_start, a_end);
        }

        // Hide only acts while m_visible is true; a new instance starts visible, so the first
        // Create deactivates the fresh object and clears the flag.
        Hide();

    }

    public void Hide()
    {
        if (m_visible)
        {
            m_visible = false;
            if (m_line != null)
            {
                m_line.SetActive(false);
            }
        }
    }

    public void Show()
    {
        if (!m_visible)
        {
            m_visible = true;
            if (m_line != null)
            {
                m_line.SetActive(true);
            }
        }
    }

    public void Destroy()
    {
        if (m_line != null)
        {
            Debug.Log(" RxLine.Destroyed");
            GameObject.DestroyImmediate(m_line);
        }
    }

    public void Clear()
    {
        // A missing renderer makes Clear the usual point where the line comes into existence; it
        // then empties the history and hides the line until a draw call runs Show.
        if (m_list == null ||m_renderer == null)
        {
            Create();
        }

        m_list.Clear();
        Hide();
    }

    public void SetPosition(Vector3 a_pos)
    {
        Clear();
        m_renderer.SetPosition(0, a_pos);
    }

    public void SetColors(Color a_start, Color a_end)
    {
        if (m_list == null || m_renderer == null)
        {
            Create();
        }

        m_startc = a_start;
        m_endc = a_end;
        m_renderer.SetColors(a_start, a_end);
    }

    public int SegmentCount { get { return m_segment_count; } set { SetSegmentCount(value); } }

    public void SetSegmentCount(int a_segments)
    {
        if ( m_list == null || m_renderer == null)
        {
            Create();
        }
        m_segment_count = a_segments;
        m_renderer.SetVertexCount(m_segment_count);
    }

    public void DrawTo(Vector3 a_pos)
    {
        // Unity's object test is false before Create and also after the renderer's object is
        // destroyed; the else branch then rebuilds the line through SetPosition, whose Clear
        // leaves the history with just this one point.
        if (m_renderer)
        {
            // Once the history holds SegmentCount points the oldest is dropped: with the default
            // count of two and points A, B, C the list ends as [B, C], so vertex 0 is C and vertex
            // 1 is B.
            if (m_list.Count >= SegmentCount)
            {
                m_list.RemoveAt(0);                
            }

            m_list.Add(a_pos);

            int size = m_list.Count;
            for (int i = 0; i < size; i++)
            {
                m_renderer.SetPosition(i, m_list[(size - 1) - i]);
            }
            
        }
        else
        {
            SetPosition(a_pos);
            m_list.Add(a_pos);
        }
        Show();
    }

    public void DrawToEx(Vector3 a_pos)
    {
        if (m_renderer)
        {
            
            if (m_list.Count >= SegmentCount)
            {
                // Rather than dropping the oldest point, the vertex count grows by one, so every
                // point since the last Clear stays on the line.
                SegmentCount += 1;
            }
            
            m_list.Add(a_pos);

            int size =m_list.Count;
            for (int i = 0; i < size ; i++)
            {
                m_renderer.SetPosition(i,  m_list[(size-1)-i]);
            }         
        }
        else
        {
            SetPosition(a_pos);
            m_list.Add(a_pos);
        }
        Show();
    }

    /// <summary>
    /// Clear empties the history and the count goes back to two, so the two DrawToEx calls fill
    /// vertices 0 and 1, reversed to to-then-from.
    /// </summary>
    public void Draw(Vector3 a_from, Vector3 a_to, Color a_start, Color a_end)
    {
        Clear();
        SegmentCount = LINE_SEGMENT_COUNT;
        Show();
        SetColors(a_start, a_end);
        DrawToEx(a_from);
        DrawToEx(a_to);
        Debug.Log("LineRenderer Drawn ");
    }

    public void Draw(Vector3 a_from, Vector3 a_to, Color a_start)
    {
        Draw(a_from, a_to, a_start, a_start);
    }


    public void DrawSphere(Vector3 a_center, float a_radius, int a_segments, float a_thickness, Color a_start, Color a_end)
    {
        Clear();
        SetColors(a_start, a_end);
        
        m_renderer.SetWidth(a_thickness, a_thickness);

        // One extra vertex closes the ring: with 4 segments dp is π/2 and the five points sit at
        // angles 0, π/2, π, 3π/2 and 2π in the XZ plane, the last repeating the first. The history
        // never reaches SegmentCount inside the loop, so DrawToEx does not grow it.
        SegmentCount = a_segments + 1;

        float dp = Mathf.PI * 2 /a_segments;
        float p = 0;

        for (int step = 0; step < SegmentCount; step++)
        {
            DrawToEx(  a_center + new Vector3(Mathf.Sin(p), 0, Mathf.Cos(p)) * a_radius);
            p += dp;
        }
    }

    public void DrawSphere(Vector3 a_center, float a_radius, int a_segments, float a_thickness, Color a_start)
    {
        DrawSphere(a_center, a_radius, a_segments, a_thickness, a_start, a_start);
    }

    public void DrawSphere(Vector3 a_center, float a_radius, int a_segments, float a_thickness)
    {
        DrawSphere(a_center, a_radius, a_segments, a_thickness, m_startc, m_endc);
    }
}
