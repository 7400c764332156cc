using UnityEngine;

public class BezierSpline : MonoBehaviour
{
    private const int PolylineSteps = 10;

    // 3 * CurveCount + 1 local points: start, two handles and end of each curve, the end shared with the next curve
    public Vector3[] points;
    // mode of each joint between curves, CurveCount + 1 of them
    public BezierControlPointMode[] modes;
    // a looped spline ends where it starts
    public bool loop;

    public bool Loop
    {
        get { return loop; }
    }

    public int CurveCount
    {
        get { return (points.Length - 1) / 3; }
    }

    public Vector3 GetPoint(int curveIndex, float t)
    {
        int i = curveIndex * 3;
        t = Mathf.Clamp01(t);
        float oneMinusT = 1f - t;
        Vector3 p = oneMinusT * oneMinusT * oneMinusT * points[i] +
                    3f * oneMinusT * oneMinusT * t * points[i + 1] +
                    3f * oneMinusT * t * t * points[i + 2] +
                    t * t * t * points[i + 3];
        return transform.TransformPoint(p);
    }

    public float GetPolylineLength(int curveIndex)
    {
        float length = 0f;
        Vector3 prev = GetPoint(curveIndex, 0f);
        for (int i = 1; i <= PolylineSteps; i++)
        {
            Vector3 next = GetPoint(curveIndex, i / (float)PolylineSteps);
            length += Vector3.Distance(prev, next);
            prev = next;
        }
        return length;
    }
}
