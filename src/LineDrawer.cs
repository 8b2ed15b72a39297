/*
 * Animates a LineRenderer polyline that grows one segment at a time through the given vertices
 * over a total duration. Draw adds or reuses the component, resets it through InitLineRenderer and
 * turns drawing on; Update then calls DrawLine every frame. For perLineDuration seconds the line's
 * last point is interpolated toward the next vertex, then fixed there, and a new point is added.
 * After the last segment, onFinished fires and the component disables itself.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class LineDrawer : MonoBehaviour {

    public delegate void OnFinished();
    public OnFinished onFinished;

    private Vector3[] lineVertexs;
    private float duration = 1.0f;
    private float delta;
    private float perLineDuration = 1.0f;
    private int lineNum;
    private bool isDraw;
    
    /// <summary>
    /// Index of the vertex the line's last point is moving toward, and also that point's index in
    /// the renderer.
    /// </summary>
    private int nowDrawLine = 1;
    private LineRenderer lineRenderer;

    private void InitLineRenderer(Vector3[] lineVertexs, float duration, Color color)
    {
        lineRenderer = gameObject.GetComponent<LineRenderer>();

        lineRenderer.startColor = color;
        lineRenderer.endColor = color;
        this.lineVertexs = lineVertexs;
        this.duration = duration;

        // Both points start on the first vertex, so the line begins with zero length.
        lineRenderer.positionCount = 2;
        for (int i = 0; i < 2; i++)
        {
            lineRenderer.SetPosition(i, lineVertexs[0]);
        }

        // Example: 4 vertices and duration 3 give lineNum 3 and one second per segment.
        lineNum = lineVertexs.Length - 1;
        perLineDuration = duration / lineNum;
        delta = 0;
        nowDrawLine = 1;
    }

    void Update()
    {
        if (isDraw) {
            DrawLine();
        }
    }

    protected void DrawLine()
    {
        if (nowDrawLine <= lineNum)
        {
            delta += Time.deltaTime;
            if (delta >= perLineDuration)
            {
                // Once a segment's time is used up, its end is snapped exactly onto its vertex.
                lineRenderer.SetPosition(nowDrawLine, lineVertexs[nowDrawLine]);
                nowDrawLine ++;

                if (nowDrawLine <= lineNum)
                {   
                    lineRenderer.positionCount = (nowDrawLine + 1);
                    // The new last point starts on the vertex just reached, so the next segment
                    // grows from there.
                    lineRenderer.SetPosition(nowDrawLine, lineVertexs[nowDrawLine - 1]);
                    // Reset to zero, so any time beyond perLineDuration in that frame is not
                    // carried into the next segment.
                    delta = 0;
                }
                
            }
            else
            {
                Vector3 v = Vector3.Lerp(lineVertexs[nowDrawLine - 1], lineVertexs[nowDrawLine], delta/perLineDuration);
                lineRenderer.SetPosition(nowDrawLine, v);
            }
        }
        else
        {
            // Runs on the frame after the last vertex is reached, and before the component is
            // disabled.
            if (onFinished != null)
            {
                onFinished();
            }
            isDraw = false;
            // Disabling the component stops Update; Draw enables it again.
            this.enabled = false;
        }
    }

    public static LineDrawer Draw(GameObject go, Vector3[] lineVertexs, float duration, Color color)
    {
        LineDrawer lineDrawer = go.GetComponent<LineDrawer>();
        if (lineDrawer == null)
        {
            lineDrawer = go.AddComponent<LineDrawer>();
        }
        lineDrawer.InitLineRenderer(lineVertexs, duration, color);
        lineDrawer.enabled = true;
        lineDrawer.isDraw = true;

        return lineDrawer;
    }

}
