/*
 * Stores a polyline of local-space 2D points on a GameObject, draws it as scene gizmos, and
 * resamples or queries it in world space. The points stay in local space throughout. PlacePoints
 * and ClosestPointOnPath convert only their outputs, and the query, with the object's transform,
 * and OnDrawGizmos sets the gizmo matrix the same way. AddPoint and RemovePoint rebuild the array
 * and keep at least three points. scale sets both the gizmo sphere radius and the spacing of added
 * points.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathLayout : MonoBehaviour
{
    #region Variables

    // Serialize these fields
    // but don't show them in the Editor
    [SerializeField][HideInInspector]
    protected float _scale = 1.0f;
    [SerializeField][HideInInspector]
    protected Vector2[] _points = new Vector2[] 
        { 
            new Vector2(0,0), 
            new Vector2(1,0), 
            new Vector2(2,0) 
        };

    #endregion

    #region Getters / Setters

    public float scale
    {
        get { return _scale; }
        set
        {
            // Clamped to 0.1..100, so a 0 set from code becomes 0.1.
            _scale = Mathf.Clamp(value, 0.1f, 100.0f);
        }
    }
    public Vector2[] points { get { return _points;} }

    public Vector2 this[int i]
    {
        get { return _points[i]; }
        set { _points[i] = value; }
    }

    public int pointCount
    {
        get { return _points.Length; }
    }

    #endregion

    #region Methods

    public void AddPoint()
    {
        List<Vector2> list = new List<Vector2>(_points);

        // Extends the last segment's direction by twice the scale: with (1,0),(2,0) and scale 1
        // the new point is (4,0). If the last two points coincide, the normalized direction is
        // zero and the new point duplicates the last one.
        Vector2 newPoint = _points[_points.Length - 1] + (_points[_points.Length - 1] - _points[_points.Length - 2]).normalized * _scale * 2.0f;
        list.Add(newPoint);

        _points = list.ToArray();
    }

    public void RemovePoint()
    {
        // Three points is the floor; at or below it the call does nothing.
        if (_points.Length <= 3) return;

        List<Vector2> list = new List<Vector2>(_points);
        list.RemoveAt(_points.Length - 1);

        _points = list.ToArray();
    }

    public Vector2[] PlacePoints(int count)
    {
        float pathLength = MeasureLength();

        // Splits the total length into count-1 equal steps and walks the segments.
        // pointMeasurement is the distance still to cover from the start of segment
        // pointIndex-1..pointIndex, and the while loop carries any overflow into later segments.
        // With points (0,0),(1,0),(2,0) and count 5 the step is 0.5, giving
        // (0,0),(0.5,0),(1,0),(1.5,0).
        float segmentMeasurments = pathLength / (count - 1);

        Vector2[] result = new Vector2[count];

        int pointIndex = 1;
        float pointMeasurement = 0.0f;

        for (int i = 0; i < result.Length - 1; ++i)
        {
            if (pointIndex >= _points.Length)
            {
                break;
            }

            float pointSegment = Vector2.Distance(_points[pointIndex - 1], _points[pointIndex]);

            while(pointMeasurement > pointSegment)
            {
                pointMeasurement -= pointSegment;
                pointIndex++;

                pointSegment = Vector2.Distance(_points[pointIndex - 1], _points[pointIndex]);
            }

            result[i] = _points[pointIndex - 1] + (_points[pointIndex] - _points[pointIndex - 1]).normalized * pointMeasurement;

            pointMeasurement += segmentMeasurments;
        }

        // The loop stops one slot short, so the final slot is always the path's last point.
        result[result.Length - 1] = _points[_points.Length - 1];
    
        TransformPoints(result);

        return result;
    }

    public float MeasureLength()
    {
        float pathLength = 0;

        for(int i = 1; i < _points.Length; i++)
        {
            pathLength += Vector3.Distance(_points[i-1], _points[i]);
        }

        return pathLength;
    }

    public Vector2 ClosestPointOnPath( Vector2 point )
    {
        // Squared distances are compared per segment; because of the strict <, a tie keeps the
        // earlier segment.
        point = (Vector2)transform.InverseTransformPoint(point);

        float d = float.MaxValue;
        Vector2 result = _points[0];

        for(int i = 1; i < _points.Length; i++)
        {
            Vector2 c = VectorUtils.ClosestPointOnLine2D(_points[i-1], _points[i], point);
            float d2 = (c - point).sqrMagnitude;

            if(d2 < d)
            {
                d = d2;
                result = c;
            }
        }

        return (Vector2)transform.TransformPoint(result);
    }

    protected void TransformPoints(Vector2[] p)
    {
        Transform trans = transform;
        for(int i = 0; i < p.Length; i++)
        {
            p[i] = (Vector2)trans.TransformPoint(p[i]);
        }
    }

    #endregion

    #region Monobehaviour Methods

    void OnDrawGizmos()
    {
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = Color.blue;

        for(int i = 0; i < _points.Length; i++)
        {
            Gizmos.DrawSphere(_points[i], _scale);
        }

        for(int i = 1; i < _points.Length; i++)
        {
            Gizmos.DrawLine(_points[i-1], _points[i]);
        }
    }

    #endregion
}
