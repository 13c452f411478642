/*
 * Evaluates smooth curves through control points using Hermite interpolation, with tangents scaled
 * by key-time gaps. The Vector3 PointOnPath spaces keys evenly by index, while the Vector4
 * overloads read each point's w as its key time. ComputePointTimes fills those times by x travel,
 * y travel or approximate arc length. The measuring, smoothing and drawing helpers all step a
 * parameter t up to 1 and sample PointOnPath. A path whose first and last points are equal is
 * treated as closed, so its end neighbours wrap instead of being extrapolated.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathUtils
{
    #region Static Methods

    public static void ComputePointTimes(Vector4[] points, PathOrientation orientation)
    {
        // Any orientation value other than these three leaves the w values unchanged.
        switch (orientation)
        {
            case PathOrientation.DISTANCE:
                ComputePointTimesDistance(points);
                break;
            case PathOrientation.X:
                ComputePointTimesX(points);
                break;
            case PathOrientation.Y:
                ComputePointTimesY(points);
                break;
        }
    }

  protected static void ComputePointTimesX(Vector4[] points)
  {
        //t=0 for the first point
        points[0].w = 0.0f;

        //compute t value for each point
        for (int i = 1; i < points.Length; ++i)
        {
            // w holds cumulative absolute x travel, then is divided by the total: x of 0, 2, 3
            // gives 0, 0.67, 1. The divisor is read from the last entry, which the loop rewrites
            // only on its final pass, so every earlier entry is divided by the raw total.
            points[i].w = points[i - 1].w + Mathf.Abs(points[i - 1].x - points[i].x);
        }

        //normalize t values
        for (int i = 0; i < points.Length; ++i)
        {
            points[i].w /= points[points.Length - 1].w;
        }
  }

  protected static void ComputePointTimesY(Vector4[] points)
  {
      //t=0 for the first point
      points[0].w = 0.0f;

      //compute t value for each point
      for (int i = 1; i < points.Length; ++i)
      {
          // Same as the x version but measuring vertical travel.
          points[i].w = points[i - 1].w + Mathf.Abs(points[i - 1].y - points[i].y);
      }

      //normalize t values
      for (int i = 0; i < points.Length; ++i)
      {
          points[i].w /= points[points.Length - 1].w;
      }
  }

  protected static void ComputePointTimesDistance(Vector4[] points)
  {
      float[] distances = new float[points.Length];

      int iterations = 3;

      //evenly spaced t values to start with
      for (int i = 0; i < points.Length; i++)
      {
          // Starts from evenly spaced times. Each of the three passes then re-measures arc length
          // on the curve as shaped by the current times.
          points[i].w = (float)i / (points.Length - 1);
      }

      //iterations
      for(int a = 0; a < iterations; ++a)
      {
          float measured = 0.0f;
          float measuredPoint = 0.0f;
          float precision = 5.0f / 1000.0f;

          Vector3 previousPoint = points[0];

          int j;
          float point;
          Vector3 nextPoint;

          // One walk along t in steps of 0.005 serves all points, because measured is not reset
          // between points. distances[j] records the chord length accumulated up to t = j/(n-1),
          // and dividing by the total makes each point's w its share of the curve length.
          for (j = 0; j < points.Length; j++)
          {
              point = (float)j / (points.Length - 1);

              while (measured < point)
              {
                  nextPoint = PointOnPath(points, measured);
                  measuredPoint += Vector3.Distance(previousPoint, nextPoint);

                  previousPoint = nextPoint;

                  measured += precision;
              }

              distances[j] = measuredPoint;
          }

          float measuredDistance = distances[points.Length - 1];

          for (int i = 0; i < points.Length; i++)
          {
              points[i].w = distances[i] / measuredDistance;
          }
      }

  }


  public static Vector3 PointOnPath(Vector3[] points, float t)
  {
      if (points.Length < 2)
      {
          Debug.LogWarning("Points not long enough");
          return Vector3.zero;
      }

      int pointCount = points.Length - 1;

      // Keys are evenly spaced by index. With 4 points, t = 0.5 lands in segment 1 at localT 0.5,
      // while t = 1 is clamped into segment 2 with localT 1 and returns the last point.
      int pointIndex = Mathf.Min(Mathf.FloorToInt(t * pointCount), pointCount - 1);

      if (pointIndex >= points.Length - 1)
      {
          Debug.LogWarning("Point index out of range");
          return Vector3.zero;
      }

      //closed path
      bool closed = (points[0] == points[points.Length - 1]);

      Vector4 point0 = points[pointIndex];
      Vector4 point1 = points[pointIndex + 1];
      // At an open end the missing neighbour is the end point mirrored across its neighbour. On a
      // closed path it wraps to the point before the duplicated end, or to the first point.
      Vector4 point0Neighbor =
            pointIndex == 0 ?
          (!closed) ? points[0] + (points[0] - points[1]) : points[points.Length - 2] :
          points[pointIndex - 1];
      Vector4 point1Neighbor =
        pointIndex >= points.Length - 2 ?
          (!closed) ? points[points.Length - 1] + (points[points.Length - 1] - points[points.Length - 2]) : points[0] :
          points[pointIndex + 2];

      // Assign times to neighbors
      point0Neighbor.w = (pointIndex - 1.0f) / pointCount;
      point0.w = (float)pointIndex / pointCount;
      point1.w = (pointIndex + 1.0f) / pointCount;
      point1Neighbor.w = (pointIndex + 2.0f) / pointCount;

      // Equal time gaps make both of InterpPoint's tangent scales 1, which gives Catmull-Rom
      // tangents.
      float localT = t * pointCount - pointIndex;

      return InterpPoint(point0Neighbor, point0, point1, point1Neighbor, localT);
  }

  public static Vector3 PointOnPath(Vector4[] points, float t)
  {
    //find the first key time (w) after t
    int i = 0;
    // Picks the segment ending at the first key with w >= t; if no key reaches t, i stays 0 and
    // the first segment is used.
    for( int p = 1; p < points.Length; p++)
    {
      if( t <= points[p].w )
      {
        i = p - 1;
        break;
      }
    }

    return PointOnPath(points, i, t);
  }

  public static Vector3 PointOnPath(Vector4[] points, int pointIndex, float t)
  {
      if (points.Length < 2)
      {
          Debug.LogWarning("Points not long enough");
          return Vector3.zero;
      }

      if (pointIndex >= points.Length - 1)
      {
          Debug.LogWarning("Point index out of range");
          return Vector3.zero;
      }

      //computing the inner point from t given N points is somewhat trivial because the times are interpolated for you.
      bool closed = (points[0] == points[points.Length - 1]);

      Vector4 point0 = points[pointIndex];
      Vector4 point1 = points[pointIndex + 1];
      // With Vector4 arithmetic the mirrored end neighbour also gets a mirrored time: w of 0 and
      // 0.25 give -0.25.
      Vector4 point0Neighbor =
            pointIndex == 0 ?
          (!closed) ? points[0] + (points[0] - points[1]) : points[points.Length - 2] :
          points[pointIndex - 1];
      Vector4 point1Neighbor =
        pointIndex >= points.Length - 2 ?
          (!closed) ? points[points.Length - 1] + (points[points.Length - 1] - points[points.Length - 2]) : points[0] :
          points[pointIndex + 2];

      // Rescales t within this segment's key times: keys 0.2 and 0.6 with t = 0.3 give localT
      // 0.25.
      float localT = (t - points[pointIndex].w) / (points[pointIndex + 1].w - points[pointIndex].w);

      return InterpPoint(point0Neighbor, point0, point1, point1Neighbor, localT);
  }

  public static void DrawPath(Vector3[] points)
  {
      Vector3 before = points[0];
      Vector3 current = points[0];

      int iterations = points.Length * 20;

      for (int i = 0; i < iterations; ++i)
      {
          before = current;
          current = PointOnPath(points, (i + 1.0f) / (iterations));

          Gizmos.DrawLine(before, current);
      }
  }

  public static void DrawPath(Vector4[] points)
  {
      Vector3 before = points[0];
      Vector3 current = points[0];

      int iterations = points.Length * 20;

      for (int i = 0; i < iterations; ++i)
      {
          before = current;
          current = PointOnPath(points, (i + 1.0f) / (iterations));

          Gizmos.DrawLine(before, current);
      }
  }

  public static void DrawPathDots(Vector4[] points)
  {
      int iterations = points.Length * 20;

      for (int i = 0; i < iterations; ++i)
      {
          Gizmos.DrawSphere(PointOnPath(points, (i + 1.0f) / (iterations)), 0.1f);
      }
  }

  public static void DrawPathDots(Vector3[] points)
  {
      int iterations = points.Length * 20;

      for (int i = 0; i < iterations; ++i)
      {
          Gizmos.DrawSphere(PointOnPath(points, (i + 1.0f) / (iterations)), 0.1f);
      }
  }

  //precision [0,1]
  //smaller precision = closer to being equal to pointCount
  public static Vector3[] CreateSmoothedPath( Vector3[] points, int pointCount, float precision)
  {
    if(pointCount == 0)
    {
      return new Vector3[0];
    }

    Vector3[] result = new Vector3[pointCount];

    float pathLength = MeasureLength(points, precision);
    float segmentMeasurements = pathLength / (result.Length-1);

    float measured = 0.0f;
    // The t step is fixed at 0.01 / pointCount, which is 0.001 for 10 points; precision only
    // affects the length measurement.
    float measure = (100.0f / 10000.0f) / result.Length;

    float pointOnPath = 0.0f;
    result[0] = points[0];
    Vector3 previousPointOnPath = points[0];

    for(int i = 1; i < result.Length; i++)
    {
      // Each output point is the first sample whose accumulated chord length reaches the target
      // spacing. Spacing can therefore overshoot by up to one step, and resetting measured
      // discards that overshoot.
      while(measured < segmentMeasurements && pointOnPath < 1.0f)
      {
          pointOnPath = Mathf.Min(measure + pointOnPath, 1.0f);
          Vector3 currentPointOnPath = PointOnPath(points, pointOnPath);
        
        measured += Vector3.Distance(previousPointOnPath, currentPointOnPath);

        previousPointOnPath = currentPointOnPath;
      }
      result[i] = previousPointOnPath;
      measured = 0.0f;
    }

    // The last slot is forced to the path's end whether or not the walk reached it.
    result[result.Length - 1] = points[points.Length - 1];

    return result;
  }

  public static Vector3[] CreateSmoothedPath( Vector3[] points, float pointDistance, float precision)
  {
      List<Vector3> pointsList = new List<Vector3>(100);

      float pointOnPath = 0.0f;
      float measured = 0.0f;

      pointsList.Add(points[0]);

      Vector3 previousPointOnPath = points[0];

      while (pointOnPath < 1.0f)
      {
          // Here precision is the t step. Once t reaches 1, the final sample is added even if it
          // lies closer than pointDistance to the previous one.
          while (measured < pointDistance && pointOnPath < 1.0f)
          {
              pointOnPath = Mathf.Min(precision + pointOnPath, 1.0f);
              Vector3 currentPointOnPath = PointOnPath(points, pointOnPath);

              measured += Vector3.Distance(previousPointOnPath, currentPointOnPath);

              previousPointOnPath = currentPointOnPath;
          }

          pointsList.Add(previousPointOnPath);
          measured = 0.0f;
      }

      return pointsList.ToArray();
  }

  public static float MeasureLength(Vector3[] points, float precision)
  {
    Vector3 previousPointOnPath = points[0];
    float distance = 0.0f;
    float pointOnPath = 0.0f;

    // Sums chord lengths between samples spaced precision apart in t, with the last step clamped
    // to 1. With 0.25, samples are taken at 0.25, 0.5, 0.75 and 1. precision must be positive for
    // t to reach 1.
    while(pointOnPath < 1.0f)
    {
      pointOnPath = Mathf.Min(precision + pointOnPath, 1.0f);
      Vector3 currentPointOnPath = PointOnPath(points, pointOnPath);

      distance += Vector3.Distance(currentPointOnPath, previousPointOnPath);

      previousPointOnPath = currentPointOnPath;
    }

    return distance;
  }

  #endregion

  #region Protected Static Methods

  //p0 previous control point
  //p1 start position
  //p2 end position
  //p3 next control point

  protected static Vector3 InterpPoint(Vector4 p0, Vector4 p1, Vector4 p2, Vector4 p3, float t)
  {
    float t2 = t * t;
    float t3 = t * t * t;

    // Cubic Hermite basis weights for start, end and the two tangents; at t = 0 only c0 is 1, and
    // at t = 1 only c1 is 1.
    float c0 = 2 * t3 - 3 * t2 + 1;
    float c1 = -2 * t3 + 3 * t2;
    float c2 = t3 - 2 * t2 + t;
    float c3 = t3 - t2;

    float w1 = p2.w - p1.w;
    float w0 = p1.w - p0.w;
    float w2 = p3.w - p2.w;

    // Tangents are scaled by the key-time gaps: a gap of 2 before and 1 within gives m1 = 2/3,
    // while equal gaps give 1.
    float m1 = 2 * (w1 / (w0 + w1));
    float m2 = 2 * (w1 / (w2 + w1));

    Vector4 tangent1 = 0.5F * m1 * (p2 - p0);
    Vector4 tangent2 = 0.5F * m2 * (p3 - p1);

    return tangent1 * c2 + p1 * c0 + p2 * c1 + tangent2 * c3;
  }

  #endregion
}
