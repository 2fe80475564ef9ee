/*
 * Fits a piecewise cubic curve through a list of 3D points, then samples or queries it.
 * Initialize, or the Curvize overload that takes points, solves a linear system per axis for the
 * derivative at each point. It then turns each pair of neighbouring points into a Cubic segment in
 * one static list that every other member reads. Open input gives Count - 1 segments, and closed
 * input adds one more from the last point back to the first. The list is static, so each compile
 * replaces the curve for all callers, and fewer than two input points throw an
 * IndexOutOfRangeException.
 */
using System.Collections.Generic;

using UnityEngine;
/// <summary>
/// One segment in power form, evaluated for u from 0 to 1; the constructor also caches an
/// arc-length estimate so callers need not resample it.
/// </summary>
public class Cubic 
{
    private Vector3 a, b, c, d;
    /// <summary>
    /// Sum of chord lengths between samples and sum of their reciprocals; zero-length steps are
    /// left out of the reciprocal sum, so a constant segment gives 0 rather than infinity.
    /// </summary>
    private float mLength = 1f;
    private float mNormLenth = 1f;
    
    public Cubic(Vector3 ca,Vector3 cb,Vector3 cc,Vector3 cd,float granularity)
    {
        a = ca;
        b = cb;
        c = cc;
        d = cd;
        
        mLength = 0f;
        mNormLenth = 0f;
        // The loop runs while i < granularity, so a non-integer granularity such as 2.5 takes
        // three steps, the last one sampling up to u = 1.2.
        for(int i = 0;i<granularity;i++)
        {
            float t = i/granularity;
            float step = Vector3.Magnitude(Eval(t + 1f/granularity) - Eval(t));
            mLength += step;
            if(step > 0f)
                mNormLenth += 1f / step;
        }
    }
    
    public float Length
    {
        get{return(mLength);}
    }
    
    public float NormLength
    {
        get{return(mNormLenth);}
    }
    
    public Vector3 Eval(float u)
    {
        // Horner form of a + b*u + c*u^2 + d*u^3, so Eval(0) is a.
        return (((d * u) + c) * u + b) * u + a;
    }
    
    public Vector3 Tangent(float u)
    {
        // Derivative of Eval, so Tangent(0) is b.
        return ((3 * d * u) + 2 * c) * u + b;
    }

}
public static class NaturalCubicSpline
{
    static private List<Cubic> mCubics = new List<Cubic>();

    /// <summary>
    /// Solves 2*D0 + D1 = 3(p1 - p0), D(i-1) + 4*Di + D(i+1) = 3(p(i+1) - p(i-1)) and D(n-1) + 2*Dn
    /// = 3(pn - p(n-1)) for each axis with a forward sweep and back substitution.
    /// </summary>
    private static void Compile(ref List<Vector3> theInput,float granularity)
    {
        int n = theInput.Count - 1;
        
        Vector3[] w = new Vector3[n+1];
        Vector3[] x = new Vector3[n+1];
        Vector3[] theSecondDerivatives = new Vector3[n+1];
        
        //main diagonal weights
        w[0] = new Vector3(0.5f,0.5f,0.5f);
        // Each w is the reciprocal of the pivot left after eliminating the row above; w never
        // exceeds 0.5, so every pivot is at least 1.5 and no division by zero occurs.
        for(int i = 1;i<n;i++)
        {
            w[i].x = 1 / (4f - w[i-1].x);
            w[i].y = 1 / (4f - w[i-1].y);
            w[i].z = 1 / (4f - w[i-1].z);
        }
        w[n].x = 1 / (2f - w[n-1].x);
        w[n].y = 1 / (2f - w[n-1].y);
        w[n].z = 1 / (2f - w[n-1].z);
        
        //We still have to relax the matrix equation
        x[0].x = (3f * (theInput[1].x - theInput[0].x)) * w[0].x;
        x[0].y = (3f * (theInput[1].y - theInput[0].y)) * w[0].y;
        x[0].z = (3f * (theInput[1].z - theInput[0].z)) * w[0].z;
        for(int i = 1;i<n;i++)
        {
            x[i].x = (3f * (theInput[i+1].x - theInput[i-1].x) - x[i-1].x) * w[i].x;
            x[i].y = (3f * (theInput[i+1].y - theInput[i-1].y) - x[i-1].y) * w[i].y;
            x[i].z = (3f * (theInput[i+1].z - theInput[i-1].z) - x[i-1].z) * w[i].z;
        }
        x[n].x = (3f * (theInput[n].x - theInput[n-1].x) - x[n-1].x) * w[n].x;
        x[n].y = (3f * (theInput[n].y - theInput[n-1].y) - x[n-1].y) * w[n].y;
        x[n].z = (3f * (theInput[n].z - theInput[n-1].z) - x[n-1].z) * w[n].z;

        // Core Load solver
        theSecondDerivatives[n] = x[n];
        // Example with x-coordinates 0, 1, 2: w = 0.5, 0.2857, 0.5833 and x = 1.5, 1.2857, 1.0, so
        // back substitution gives D = 1, 1, 1, and each segment below gets c = 0 and d = 0, the
        // straight line i + u.
        for(int i = n - 1;i>=0;i--)
        {
            theSecondDerivatives[i] = (x[i] - Vector3.Scale(w[i],theSecondDerivatives[i + 1]));
        }
        for(int i = 0;i<n;i++)
        {
            // Consecutive equal points give a constant segment that stays on that point, with
            // Length and NormLength of 0.
            if(theInput[i]==theInput[i+1])
            {
                // split dup vertexes
                mCubics.Add(new Cubic(theInput[i],Vector3.zero,Vector3.zero,Vector3.zero,granularity));
            }
            else
            {
                // all valid here
                Vector3 a = theInput[i];
                // b is the solved derivative at the start; c and d make Eval(1) equal the next
                // point and Tangent(1) equal the next derivative, so neighbouring segments join
                // with matching slope.
                Vector3 b = theSecondDerivatives[i];
                Vector3 c = new Vector3(3f * (theInput[i+1].x - theInput[i].x) - 2f * theSecondDerivatives[i].x - theSecondDerivatives[i + 1].x,3f * (theInput[i+1].y - theInput[i].y) - 2f * theSecondDerivatives[i].y - theSecondDerivatives[i + 1].y,3f * (theInput[i+1].z - theInput[i].z) - 2f * theSecondDerivatives[i].z - theSecondDerivatives[i + 1].z);
                Vector3 d = new Vector3(2f * (theInput[i].x - theInput[i+1].x)+theSecondDerivatives[i].x + theSecondDerivatives[i + 1].x ,2f * (theInput[i].y - theInput[i+1].y)+theSecondDerivatives[i].y + theSecondDerivatives[i + 1].y,2f * (theInput[i].z - theInput[i+1].z)+theSecondDerivatives[i].z + theSecondDerivatives[i + 1].z);
                mCubics.Add(new Cubic(a,b,c,d,granularity));
            }
        }
    }
    
    /// <summary>
    /// Solves the cyclic system, where every row is D(i-1) + 4*Di + D(i+1) = 3(p(i+1) - p(i-1))
    /// with indices wrapping so point n neighbours point 0.
    /// </summary>
    private static void CompileClosed(ref List<Vector3> theInput,float granularity)
    {
        int n = theInput.Count - 1;
        
        Vector3[] w = new Vector3[n+1];
        Vector3[] diag = new Vector3[n+1];
        Vector3[] x = new Vector3[n+1];
        Vector3[] theSecondDerivatives = new Vector3[n+1];
        Vector3 weight = new Vector3(0.25f,0.25f,0.25f);
        
        //main diagonal weights
        w[1] = weight;
        diag[1] = weight;
        
        x[0].x = 0.25f * (3f * (theInput[1].x - theInput[n].x));
        x[0].y = 0.25f * (3f * (theInput[1].y - theInput[n].y));
        x[0].z = 0.25f * (3f * (theInput[1].z - theInput[n].z));
        
        // Diagonal of the last row, reduced as each earlier row is eliminated; it ends as the
        // pivot Dn is divided by.
        Vector3 cornerStone = new Vector3(4f,4f,4f);
        
        
        // t1 starts as the last row's right-hand side 3(p0 - p(n-1)) and t2 as a running
        // multiplier; the loop subtracts each eliminated row from the last row through them.
        Vector3 t1 = new Vector3(3f * (theInput[0].x - theInput[n-1].x),3f * (theInput[0].y - theInput[n-1].y),3f * (theInput[0].z - theInput[n-1].z)),
        t2 = new Vector3(1f,1f,1f);
        
        for(int i = 1;i<n;i++)
        {
            diag[i+1].x = weight.x = 1f/(4f - diag[i].x);
            diag[i+1].y = weight.y = 1f/(4f - diag[i].y);
            diag[i+1].z = weight.z = 1f/(4f - diag[i].z);
            
            w[i+1].x = -weight.x * w[i].x;
            w[i+1].y = -weight.y * w[i].y;
            w[i+1].z = -weight.z * w[i].z;
            x[i].x = weight.x * (3f * (theInput[i+1].x - theInput[i-1].x) - x[i-1].x);
            x[i].y = weight.y * (3f * (theInput[i+1].y - theInput[i-1].y) - x[i-1].y);
            x[i].z = weight.z * (3f * (theInput[i+1].z - theInput[i-1].z) - x[i-1].z);
            cornerStone -= Vector3.Scale(t2,w[i]);
            t1 -= Vector3.Scale(t2,x[i - 1]);
            t2 = Vector3.Scale(-diag[i],t2);
        }
        
        cornerStone -= Vector3.Scale(t2 + Vector3.one,diag[n] + w[n]);
        x[n] = t1 - Vector3.Scale(t2 + Vector3.one,x[n-1]);
        
        // Dn is found first because every other derivative in the back substitution depends on it
        // through w.
        theSecondDerivatives[n].x = x[n].x/cornerStone.x;
        theSecondDerivatives[n].y = x[n].y/cornerStone.y;
        theSecondDerivatives[n].z = x[n].z/cornerStone.z;
        
        theSecondDerivatives[n-1] = x[n-1] - Vector3.Scale(diag[n] + w[n],theSecondDerivatives[n]);
        for(int i = n-2;i>=0;i--)
        {
            theSecondDerivatives[i] = x[i] - Vector3.Scale(diag[i+1],theSecondDerivatives[i + 1]) - Vector3.Scale(w[i+1],theSecondDerivatives[n]);
        }
        
        for(int i = 0;i<n;i++)
        {
            if(theInput[i]==theInput[i+1])
            {
                // split dup vertexes
                mCubics.Add(new Cubic(theInput[i],Vector3.zero,Vector3.zero,Vector3.zero,granularity));
            }
            else
            {
                // all valid here
                Vector3 a = theInput[i];
                Vector3 b = theSecondDerivatives[i];
                Vector3 c = new Vector3(3f * (theInput[i+1].x - theInput[i].x) - 2f * theSecondDerivatives[i].x - theSecondDerivatives[i + 1].x,3f * (theInput[i+1].y - theInput[i].y) - 2f * theSecondDerivatives[i].y - theSecondDerivatives[i + 1].y,3f * (theInput[i+1].z - theInput[i].z) - 2f * theSecondDerivatives[i].z - theSecondDerivatives[i + 1].z);
                Vector3 d = new Vector3(2f * (theInput[i].x - theInput[i+1].x)+theSecondDerivatives[i].x + theSecondDerivatives[i + 1].x ,2f * (theInput[i].y - theInput[i+1].y)+theSecondDerivatives[i].y + theSecondDerivatives[i + 1].y,2f * (theInput[i].z - theInput[i+1].z)+theSecondDerivatives[i].z + theSecondDerivatives[i + 1].z);
                mCubics.Add(new Cubic(a,b,c,d,granularity));
            }
        }
        
        // Writes n to the Unity console on every closed compile.
        Debug.Log(n);
        // Closing segment from the last point back to the first, built with the same c and d
        // formulas, so a closed curve has one cubic per input point.
        mCubics.Add(new Cubic(theInput[n],theSecondDerivatives[n],new Vector3(3f * (theInput[0].x - theInput[n].x) - 2f * theSecondDerivatives[n].x - theSecondDerivatives[0].x,3f * (theInput[0].y - theInput[n].y) - 2f * theSecondDerivatives[n].y - theSecondDerivatives[0].y,3f * (theInput[0].z - theInput[n].z) - 2f * theSecondDerivatives[n].z - theSecondDerivatives[0].z),new Vector3(2f * (theInput[n].x - theInput[0].x)+theSecondDerivatives[n].x + theSecondDerivatives[0].x ,2f * (theInput[n].y - theInput[0].y)+theSecondDerivatives[n].y + theSecondDerivatives[0].y,2f * (theInput[n].z - theInput[0].z)+theSecondDerivatives[n].z + theSecondDerivatives[0].z),granularity));
    }

    /// <summary>
    /// Clears the shared list first, so segments from an earlier call never mix with the new ones.
    /// </summary>
    public static void Initialize(List<Vector3>inPoints,float granularity,bool closed)
    {
        mCubics.Clear();
        if(closed)
        {
            CompileClosed(ref inPoints,granularity);
        }else{
            Compile(ref inPoints,granularity);
        }
    }

    /// <summary>
    /// Samples the curve already in the shared list without recompiling. With granularity 4 each
    /// cubic yields u = 0, 0.25, 0.5, 0.75 and 1, five points, and the last point of one cubic
    /// repeats as the first of the next.
    /// </summary>
    public static List<Vector3> Curvize(float granularity,bool closed)
    {
        List<Vector3> rePoints = new List<Vector3>();
        float dt = 1f/granularity;
        for(int i = 0;i<CubicCount;i++)
        {
            float t0 = 0f;
            while(t0<=1f)
            {
                rePoints.Add(Eval(i,t0));
                t0+=dt;
            }
        }
        return(rePoints);
    }
    
    /// <summary>
    /// Compiles inPoints first, replacing the shared curve, then samples it the same way as the
    /// other overload.
    /// </summary>
    public static List<Vector3> Curvize(List<Vector3> inPoints,float granularity,bool closed)
    {
        Initialize(inPoints,granularity,closed);
        List<Vector3> rePoints = new List<Vector3>();
        float dt = 1f/granularity;
        for(int i = 0;i<CubicCount;i++)
        {
            float t0 = 0f;
            while(t0<=1f)
            {
                rePoints.Add(Eval(i,t0));
                t0+=dt;
            }
        }
        return(rePoints);
    }
    
    public static int CubicCount
    {
        get{return(mCubics.Count);}
    }
    
    /// <summary>
    /// time is local to the chosen cubic: 0 at its start point and 1 at its end.
    /// </summary>
    public static Vector3 Eval(int cubic, float time)
    {
        return(mCubics[cubic].Eval(time));
    }
    
    /// <summary>
    /// time spans the whole curve. With 4 cubics, time 0.6 scales to 2.4, giving cubic 2 at u =
    /// 0.4, and time 1 is clamped to cubic 3 at u = 1. An empty list throws.
    /// </summary>
    public static Vector3 Tangent(float time)
    {
        int cubic = Mathf.Min((int)(mCubics.Count * time), mCubics.Count - 1);
        return(mCubics[cubic].Tangent(mCubics.Count * time - cubic));
    }
    
    /// <summary>
    /// Returns the value cached when that cubic was built.
    /// </summary>
    public 
    static float Length(int cubic)
    {
        return(mCubics[cubic].Length);
    }

	public static float NormLength(int cubic)
	{
		return(mCubics[cubic].NormLength);
	}
}
