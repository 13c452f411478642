/*
 * Lays level and gate markers along paths. In the editor, FindSegments makes one LevelPathSegment
 * per child PathLayout, and SampleSegment asks a segment's path to place points, tagging each one
 * as a level or a gate from the loaded gate list. MovePoint snaps an edited point back onto its
 * path, and all points are stored in the layout's local space. At runtime, Start walks every
 * segment and instantiates a UILevelButton or a UIGateButton at each stored point, numbering
 * levels in order. OnDrawGizmos draws level points as white spheres and gate points as cyan
 * spheres.
 */
using UnityEngine;

[System.Serializable]
public class LevelPathSegmentPoint
{
    public Vector2 position;
    public LevelPathSegmentPointType type;

    public LevelPathSegmentPoint(Vector2 pos, LevelPathSegmentPointType t)
    {
        position = pos;
        type = t;
    }
}

[System.Serializable]
public class LevelPathSegment
{
    public PathLayout path;
    public LevelPathSegmentPoint[] points = new LevelPathSegmentPoint[0];

    public int start;
    public int end;

    public void CreateLevels(Transform parent, Menu manager, UILevelButton button, UIGateButton gateButton)
    {
        // Level numbers begin at start-1, so start is one-based. A gate gets the number of the
        // level that follows it, because lvl advances only after a level point; with start 1, the
        // sequence level, gate, level gives 0, 1, 1.
        int lvl = start-1;
        for(int i = 0; i < points.Length; ++i)
        {
            if(points[i].type == LevelPathSegmentPointType.LEVEL)
            {
                UILevelButton levelButton = Object.Instantiate(button);
                levelButton.transform.SetParent(parent, false);
                levelButton.transform.localPosition = points[i].position;
                levelButton.Initialize(manager, lvl);
                ++lvl;
            }
            else
            {
                UIGateButton gate = Object.Instantiate(gateButton);
                gate.transform.SetParent(parent, false);
                gate.transform.localPosition = points[i].position;
                gate.Initialize(manager, lvl);
            }
        }
    }

    public void CreatePoints(Transform t, GateInfo[] gates)
    {
        int lvl = start - 1;

        // There is one point per level from start-1 to end-1, plus one per gate whose level falls
        // in that range; for example, start 1 and end 10 with one gate at level 5 gives 11 points.
        int totalPoints = end - lvl;
        for(int i = 0; i < gates.Length; ++i)
        {
			if(gates[i].level >= lvl && gates[i].level < end) {
                totalPoints++;
            }
        }

        Vector2[] worldPoints = path.PlacePoints(totalPoints);
        points = new LevelPathSegmentPoint[worldPoints.Length];

        int lvlMod = 0;
        for(int i = 0; i < points.Length; ++i)
        {
            for(int j = 0; j < gates.Length; ++j)
            {
                // When a gate sits at the next level index, a gate point is written first and i
                // advances, so the level point takes the following slot.
                if(gates[j].level == lvl+lvlMod)
                {
                    points[i] = new LevelPathSegmentPoint((Vector2)t.InverseTransformPoint(worldPoints[i]), LevelPathSegmentPointType.GATE);
                    ++i;
                    break;
                }
            }

            points[i] = new LevelPathSegmentPoint((Vector2)t.InverseTransformPoint(worldPoints[i]), LevelPathSegmentPointType.LEVEL);
            ++lvlMod;
        }
    }

    public void MovePoint(Transform t, int ind, Vector2 pos)
    {
        if(ind < 0 || ind >= points.Length)
        {
            return;
        }

        // The edited position is projected onto the path and converted to the layout's local
        // space; indices out of range are ignored.
        points[ind].position = (Vector2)t.InverseTransformPoint(path.ClosestPointOnPath(pos));
    }

    public void Draw(float scale)
    {
        for(int i = 0; i < points.Length; ++i)
        {
            Gizmos.color = points[i].type == LevelPathSegmentPointType.LEVEL ? Color.white : Color.cyan;
            // Positions are local, and OnDrawGizmos sets the gizmo matrix to the layout's
            // transform so they draw in place.
            Gizmos.DrawSphere(points[i].position, scale);
        }
    }
}

public class UILevelLayout : MonoBehaviour
{
    public Menu manager;

    public UILevelButton levelButton;
    public UIGateButton gateButton;

    public LevelPathSegment[] segments;

    public float pointScale;

    private void Start()
    {
        Transform t = transform;
        for(int i = 0; i < segments.Length; ++i)
        {
            segments[i].CreateLevels(t, manager, levelButton, gateButton);
        }
    }

    public void SampleSegment(int index)
    {
        // If no directory loads, nothing is sampled and the segment keeps its old points.
        LevelsDirectory levels = LevelsDirectory.LoadDirectory();
        if(levels == null)
        {
            return;
        }
        segments[index].CreatePoints(transform, levels.gates);
    }

    public void FindSegments()
    {
        PathLayout[] paths = GetComponentsInChildren<PathLayout>();
        segments = new LevelPathSegment[paths.Length];
        for(int i = 0; i < segments.Length; ++i)
        {
            segments[i] = new LevelPathSegment();
            segments[i].path = paths[i];
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.matrix = transform.localToWorldMatrix;
        for(int i = 0; i < segments.Length; ++i)
        {
            segments[i].Draw(pointScale);
        }
    }
}
