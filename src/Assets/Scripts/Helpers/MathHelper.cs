using UnityEngine;

/// <summary>
/// Math helper.
/// </summary>
public static class MathHelper
{
    public const float PiOver2 = (float)System.Math.PI / 2.0f;

    /// <summary>
    /// Linear interpolation between two integers given a factor.
    /// </summary>
    /// <returns>A linearly interpolated values between v1 and v2.</returns>
    /// <param name="v1">First value.</param>
    /// <param name="v2">Second value.</param>
    /// <param name="time">Interpolation factor [0, 1].</param>
    public static int intIterpolate (int v1, int v2, float time)
    {
        float a = v1;
        float b = v2;

        // The cast truncates toward zero, e.g. 0 to 3 at 0.5 gives 1, and -3 to 0 at 0.5 gives -1.
        // A time outside [0, 1] extrapolates.
        return (int)(a + (b - a) * time);
    }
    
    /// <summary>
    /// Linear interpolation between two floats.
    /// </summary>
    /// <returns>Interpolated vaues between v1 and v2.</returns>
    /// <param name="v1">First value.</param>
    /// <param name="v2">Second value.</param>
    /// <param name="time">Interpolation factor [0, 1].</param>
    public static float floatIterpolate (float v1, float v2, float time)
    {
        return (v1 + (v2 - v1) * time);
    }

    /// <summary>
    /// Converts a double into a float with configurable decimal places.
    /// </summary>
    /// <returns>Floating point conversion of double.</returns>
    /// <param name="d">Double to convert.</param>
    /// <param name="dz">Decimal places</param>
    public static float formatDouble (double d, int dz)
    {
        double dd = System.Math.Pow (10, dz);
        // Rounds to dz decimals, e.g. 3.14159 with 2 gives 3.14. Math.Round rounds halves to even,
        // so 2.5 with 0 gives 2. The float cast can add its own error.
        return (float)(System.Math.Round (d * dd) / dd);
    }

    /// <summary>
    /// Determines if a value is within an epsilon range.
    /// </summary>
    /// <returns><c>true</c> if is same the specified val1 val2; otherwise, <c>false</c>.</returns>
    /// <param name="val1">Value 1.</param>
    /// <param name="val2">Value 2.</param>
    /// <param name="eps">Epsilon (Errors).</param>
    public static bool IsSame (float val1, float val2, float eps = 0.001f)
    {
        // The test is strict: a difference exactly equal to eps counts as different.
        return Mathf.Abs (val1 - val2) < eps;
    }

    /// <summary>
    /// Determines if two vectors are similar given an epsilon distance.
    /// </summary>
    /// <returns><c>true</c> if is same the specified v1 v2 eps; otherwise, <c>false</c>.</returns>
    /// <param name="v1">First vector.</param>
    /// <param name="v2">Second vector.</param>
    /// <param name="eps">Epsilon (Errors).</param>
    public static bool IsSame (Vector3 v1, Vector3 v2, float eps = 0.001f)
    {
        // Compared per axis, not by distance; each axis may differ by nearly eps.
        return IsSame (v1.x, v2.x, eps) && IsSame (v1.y, v2.y, eps) && IsSame (v1.z, v2.z, eps);
    }

    /// <summary>
    /// Determines angle between GameObject
    /// </summary>
    /// <param name="anchor">Anchor</param>
    /// <param name="item">Item</param>
    static public float GetAndleDeg(UnityEngine.GameObject anchor, UnityEngine.GameObject item)
    {
        // Uses world positions; z is dropped when they become Vector2.
        return MathHelper.GetAndleDeg(anchor.transform.position, item.transform.position);
    }

    /// <summary>
    /// Determines angle between Vector2s
    /// </summary>
    /// <param name="anchor">Anchor</param>
    /// <param name="item">Item</param>
    
    static public float GetAndleDeg(Vector2 anchor, Vector2 item)
    {
        float angle = 0f;
        Vector2 result = item - anchor;
        // Fix angle here.
        angle = Mathf.Atan2( result.y, result.x ) * Mathf.Rad2Deg;
        // Turns a counterclockwise angle from +x into a clockwise angle from +y in [0, 360). Up
        // gives 0, right 90, down 180, left 270. Equal points give 90.
        angle = (angle < 0) ? -angle + 90 : 90 - angle; 
        angle = (angle < 0) ? angle + 360 : angle;

        return angle;
    }

    /// <summary>
    /// Determines the point that is contained within "distance" units of the "from" point.
    /// Useful for finding a point on a two-dimensional line given a "from" and "to" point.
    /// </summary>
    /// <returns>Vector containing the point.</returns>
    /// <param name="from">Starting point.</param>
    /// <param name="to">Target point.</param>
    /// <param name="distance">Distance away from the "from" point.</param>
    public static Vector2 GetContainedPoint (Vector2 from, Vector2 to, float distance)
    {
        Vector2 returnPoint = new Vector2 ();
        float angle = 0;

        // The algorithm is different when the "to" point lives to the left of the "from" point, versus when its 
        // to the right. First, check if its to the left, and derive angle and point if so.
        if (to.x < from.x) {
            // Atan only returns angles pointing right, so the point is measured back from "to"
            // with the remaining length. For example, from (0,0) to (-4,0) with distance 1: 4-1=3,
            // giving (3-4, 0) = (-1, 0).
            distance = Vector2.Distance (to, from) - distance;
            angle = Mathf.Atan ((to.y - from.y) / (to.x - from.x));
            returnPoint.x = distance * Mathf.Cos (angle) + to.x;
            returnPoint.y = distance * Mathf.Sin (angle) + to.y;
        }
        // Next, check if its to the right and derive angle and point if so.
        else if (to.x > from.x) {
            // Distance is not clamped; a value longer than the segment gives a point past "to".
            angle = Mathf.Atan ((to.y - from.y) / (to.x - from.x));
            returnPoint.x = distance * Mathf.Cos (angle) + from.x;
            returnPoint.y = distance * Mathf.Sin (angle) + from.y;
        }
        // Lastly, if the two points have the same x coordinates, then we know they belong
        // on the same vertical line, and can easily derive the uncontained point.
        else {
            angle = PiOver2;
            returnPoint.x = to.x;
            // Equal points fall here and move up by distance, since to.y < from.y is false.
            returnPoint.y = from.y + (to.y < from.y ? -distance : distance);
        }

        return returnPoint;
    }

    /// <summary>
    /// Converts the angle to radians.
    /// </summary>
    /// <returns>The angle in radians.</returns>
    /// <param name="angle">Angle in degrees.</param>
    public static float AngleToRadians(float angle)
    {
        return (angle * (float)System.Math.PI) / 180.0f;
    }

    /// <summary>
    /// Rotates the vector2 given an angle.
    /// Used for rotating about arbitrary angles.
    /// </summary>
    /// <returns>Rotated vector.</returns>
    /// <param name="vector">Vector2 to rotate.</param>
    /// <param name="angle">Angle of rotation.</param>
    public static Vector2 RotateVector2(Vector2 vector, float angle)
    {
        Vector2 result = new Vector2();
        float radians = AngleToRadians(angle);
        // Rotates counterclockwise by degrees, e.g. (1,0) by 90 gives about (0,1).
        result.x = Mathf.Cos(radians) * vector.x - Mathf.Sin(radians) * vector.y;
        result.y = Mathf.Sin(radians) * vector.x + Mathf.Cos(radians) * vector.y;
        
        return result;
    }
    
    /// <summary>
    /// First formula to find closest point on a line segment. 
    /// 
    /// Formula in question is: Calculate the unit vector of the line ab vector = b - a. 
    /// Then calculate the ac vector c - a. Then the distance of a from the point where 
    /// the perpendicular line from p meets ab is the inner product ac ¤ ab. Let's call 
    /// this d, then the position in Cartesian coordinates is a + d.ab and we are done.
    /// </summary>
    /// <param name="start">Start of line segment.</param>
    /// <param name="end">End of line segment.</param>
    /// <param name="point">Point we want to find closest, 
    /// scalar bounded on line segment.</param>
    /// <returns>Returns closest point on line segment 
    /// to specified point.</returns>
    public static Vector2 PointOnLine(Vector2 start, Vector2 end, Vector2 point)
    {
        float abX = end.x - start.x;
        float abY = end.y - start.y;
        // u is the projection along the segment, from 0 at start to 1 at end. When start equals
        // end this is 0/0, and the NaN passes through the clamps.
        float u = ((point.x - start.x) * abX + (point.y - start.y) * abY)
                    / (abX * abX + abY * abY);
        Vector2 closestPoint = new Vector2(start.x + abX * u, start.y + abY * u);
        
        Vector2 min = Vector2.zero;
        Vector2 max = Vector2.zero;

        if (end.x < start.x) {
            min.x = end.x;
            max.x = start.x;
        } else {
            min.x = start.x;
            max.x = end.x;
        }
        if (end.y < start.y) {
            min.y = end.y;
            max.y = start.y;
        } else {
            min.y = start.y;
            max.y = end.y;
        }
        
        // The unclamped point lies on the line, so clamping it to the segment's bounding box
        // equals clamping u to [0, 1]. For example, segment (0,0)-(2,0) and point (5,3) give u
        // 2.5, the point (5,0), then (2,0).
        closestPoint.x = Mathf.Clamp(closestPoint.x, min.x, max.x);
        closestPoint.y = Mathf.Clamp(closestPoint.y, min.y, max.y);
        
        return closestPoint;
    }
}
