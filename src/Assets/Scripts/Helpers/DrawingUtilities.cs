using UnityEngine;


/// <summary>
/// Drawing utilities. Contains members to assist in drawing simple shapes such as
/// circles and lines. Particularly useful for debugging purposes.
/// </summary>
public static class DrawingUtilities
{
    // A common temporary color material used throughout, can be changed to use a shared coloring material
    private static Material s_colorMaterial = new Material(Shader.Find("Hidden/Internal-Colored"));

    /// <summary>
    /// Static color material to assist in drawing
    /// </summary>
    public static Material colorMaterial {
        get {
            return s_colorMaterial;
        }
    }

    /// <summary>
    /// Draws a line from start to end of specified color.
    /// A simple GL drawing that produces a single pixel in width only.
    /// Do not use for complex rendering. Good for debugging.
    /// </summary>
    /// <param name="start">Start point (relative to current camera's viewport)</param>
    /// <param name="end">End point (relative to current camera's viewport)</param>
    /// <param name="color">Color of damn line</param>
    public static void DrawLine(Vector2 start, Vector2 end, Color color)
    {
        // Sets no material pass, so the line draws with whichever pass is current.
        GL.Begin(GL.LINES);
        GL.Color(color);
        // Every vertex uses the fixed z of -9999; only x and y come from the arguments.
        GL.Vertex3(start.x, start.y, -9999);
        GL.Vertex3(end.x, end.y, -9999);
        GL.End();
    }

    /// <summary>
    /// Draws a discretized polygon.
    /// A simple GL drawing that produces a discrete polygon of thin dimensions.
    /// Do not use for complex rendering. Good for debugging.
    /// </summary>
    /// <param name="center">Center point (relative to current camera's viewport)</param>
    /// <param name="radius">Radius of the polygon</param>
    /// <param name="color">Color of radicular polygon</param>
    /// <param name="discrete">Discrete amount of points of radius to be drawn</param>
    public static void DrawCircle (Vector2 center, float radius, Color color, int discrete = 50)
    {
        colorMaterial.SetPass (0);

        // GL.LINES takes separate vertex pairs, so each segment emits both of its endpoints.
        GL.Begin (GL.LINES);
        GL.Color (color);

        Vector3 lastPoint = Vector2.zero;
        // discrete+1 points give discrete chords, and i == discrete returns to angle 2π to close
        // the shape. For example, 4 draws a square. With 0 or less, nothing is drawn.
        for (int i = 0; i <= discrete; i++) {
            float alpha = 1.0f * i / discrete * Mathf.PI * 2;
            Vector3 point = center + new Vector2 (radius * Mathf.Cos (alpha), radius * Mathf.Sin (alpha));

            if (i > 0) {
                GL.Vertex3 (lastPoint.x, lastPoint.y, -9999);
                GL.Vertex3 (point.x, point.y, -9999);
            }

            lastPoint = point;
        }

        GL.End ();
    }
}
