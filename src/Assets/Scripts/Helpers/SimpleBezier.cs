/*
 * Samples a cubic Bezier curve in the XY plane, with z stepped linearly between the end points.
 */
using UnityEngine;

using System.Collections.Generic;

public static class BezierSpline 
{
		/// <summary>
		/// Handles are absolute control points, not offsets, and the result holds pointCount + 1
		/// points.
		/// </summary>
		public static List<Vector3> MakeSimpleSpline(	Vector3 startPt,
		                                               Vector3 startHandle,
		                                               Vector3 endPt,
		                                               Vector3 endHandle,
		                                               int pointCount)
	{
		float t=1f/pointCount;
		float x0=startPt.x, y0=startPt.y;
		float dx0=startHandle.x, dy0=startHandle.y;
		float x3=endPt.x, y3=endPt.y;
		float dx3=endHandle.x, dy3=endHandle.y;
		
		List<Vector3> pts = new List<Vector3>();
		
		float u=0f;
		for (int lcv=0; lcv<=pointCount; lcv++, u+=t) {
			float inv = 1f-u;
			// equation of a parametric cube
			float b0 = inv * inv * inv;
			float b1 = 3f * u * inv * inv;
			float b2 = 3f * u * u * inv;
			float b3 = u * u * u;
			// sum them
			float xT = b0 * x0 + b1 * dx0 + b2 * dx3 + b3 * x3;
			float yT = b0 * y0 + b1 * dy0 + b2 * dy3 + b3 * y3;
			// z ignores the curve shape and moves by (endPt.z - startPt.z) / pointCount per
			// sample.
			pts.Add(new Vector3(xT,yT,(endPt.z - startPt.z)/pointCount * lcv + startPt.z));
		}
		return(pts);
	}
}
