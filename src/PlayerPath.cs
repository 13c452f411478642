/*
 * Describes, for each level segment, a set of firing-point rows and editable move paths that link
 * every firing point of one segment to every firing point of the next, and turns them into a
 * random route at runtime. PlayerPath owns one PlayerFiringPointCollection per area. Each
 * collection keeps its outgoing PlayerMovePath objects in a flat array at index own point times
 * next count plus target point, so any change to a collection's point list must also resize the
 * previous collection's paths. A move path is a chain of axis-aligned corners whose inner corners
 * are recomputed from their neighbours. All these classes write and read themselves through
 * BinaryWriter and BinaryReader in matching order.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// One stop of a generated route: its world position and grid index, the move points leading to the
/// next stop, its shot count, and any FirePoint spawned there.
/// </summary>
public class SelectedPlayerPathPoint
{
	public Vector3 position;
	public int gridIndex;
	public SelectedPlayerPathMovePoint[] movePoints;
	public int shots;
	public int pointIndex;
	public TutorialQueue tutorial;
	public FirePoint firingPoint;

	public SelectedPlayerPathPoint(Vector3 pos, int gI, int s, int pI, SelectedPlayerPathMovePoint[] m, TutorialQueue t)
	{
		position = pos;
		gridIndex = gI;
		shots = s;
		pointIndex = pI;
		tutorial = t;

		// A null list becomes an empty array, so the last stop of a route, which gets null, can
		// still be iterated.
		if(m != null)
		{
			movePoints = m;
		}
		else
		{
			movePoints = new SelectedPlayerPathMovePoint[0];
		}
	}

	public ActiveTutorial GetActiveTutorial(LevelManager m)
	{
		if(tutorial == null)
		{
			return null;
		}
		else
		{
			return tutorial.GetActiveTutorial(m);
		}
	}
}

public class SelectedPlayerPathMovePoint
{
	public Vector3 position;
	public PlayerPointType type;

	public SelectedPlayerPathMovePoint(Vector3 p, PlayerPointType t)
	{
		position = p;
		type = t;
	}
}



/// <summary>
/// Editor-side corner of a move path; WALK corners and non-WALK corners (CLIMB or FALL) alternate
/// between the first and last points.
/// </summary>
[System.Serializable]
public class PlayerPathPoint
{
	public Vector3 position;
	public PlayerPointType type;

	public PlayerPathPoint(Vector3 pos, PlayerPointType t)
	{
		position = pos;
		type = t;
	}

	/// <summary>
	/// Reads a Vector3 and then one type byte, the same order Serialize writes.
	/// </summary>
	public PlayerPathPoint(BinaryReader reader)
	{
		position = SerializationUtils.DeserializeVector3(reader);
		type = (PlayerPointType)reader.ReadByte();
	}

	public void UpdatePosition(Vector3 before, Vector3 after)
	{
		// Default with height value of after and use x value of before
		if(type == PlayerPointType.WALK)
		{
			position.x = before.x;
			position.y = after.y;
		}
		else
		{
			// A vertical corner takes the next point's x and the previous point's height. For
			// example, before (0,2) and after (10,5) give (10,2), typed CLIMB because 5 > 2.
			position.x = after.x;
			position.y = before.y;
			type = after.y > position.y ? PlayerPointType.CLIMB : PlayerPointType.FALL;
		}
	}

	public void Serialize(BinaryWriter writer)
	{
		SerializationUtils.SerializeVector3(writer, position);
		writer.Write((byte)type);
	}
}

[System.Serializable]
public class PlayerMovePath
{
	/// <summary>
	/// Stays null after the parameterless constructor until Update builds it.
	/// </summary>
	[SerializeField][HideInInspector] protected PlayerPathPoint[] _points;
	public bool pathEnabled = true;

	public PlayerMovePath()
	{
		pathEnabled = true;
	}

	/// <summary>
	/// Reads the enabled flag, the point count and then each point, mirroring Serialize.
	/// </summary>
	public PlayerMovePath(BinaryReader reader)
	{
		pathEnabled = reader.ReadBoolean();
		_points = new PlayerPathPoint[reader.ReadInt32()];
		for(int i = 0; i < _points.Length; i++)
		{
			_points[i] = new PlayerPathPoint(reader);
		}
	}

	public int points
	{
		get
		{
			return _points.Length;
		}
	}

	public Vector3 this[int i]
	{
		get
		{
			return _points[i].position;
		}
		set
		{
			_points[i].position = value;
			// Snaps to half units, so x 3.3 becomes Round(6.6) * 0.5 = 3.5.
			_points[i].position.x = Mathf.Round(_points[i].position.x * 2f) * 0.5f;
			_points[i].position.y = Mathf.Round(_points[i].position.y * 2f) * 0.5f;

			// Only the two neighbours are re-derived, and only when the point two steps away
			// exists, so the first and last points are never moved by this setter.
			if(i > 1)
			{
				_points[i - 1].UpdatePosition(_points[i - 2].position, _points[i].position);
			}

			if(i < _points.Length - 2)
			{
				_points[i + 1].UpdatePosition(_points[i].position, _points[i + 2].position);
			}
		}
	}

	/// <summary>
	/// Pins the path to column ind * segmentWidth + 1 at startHeight and the next segment's column
	/// at endHeight, then rebuilds the inner corners.
	/// </summary>
	public void Update(LevelBaseSettings s, int ind, int startHeight, int endHeight)
	{
		Vector3 start = GridUtils.PositionAtPoint(s.width, s.height, new GridPoint(ind * s.segmentWidth + 1, startHeight), s.scale);
		Vector3 end = GridUtils.PositionAtPoint(s.width, s.height, new GridPoint((ind + 1) * s.segmentWidth + 1, endHeight), s.scale);

		if(startHeight != endHeight)
		{
			// Only the default shapes are swapped: a 2-point path becomes 4 points when the
			// heights differ, and a 4-point path becomes 2 when they match. Any other length is
			// kept, so hand-added corners survive.
			if(_points == null || _points.Length == 2)
			{
				_points = new PlayerPathPoint[]
				{
					new PlayerPathPoint(start, PlayerPointType.WALK),
					new PlayerPathPoint(new Vector3(start.x + (end.x - start.x) * 0.5f, start.y, start.z), end.y > start.y ? PlayerPointType.CLIMB : PlayerPointType.FALL),
					new PlayerPathPoint(new Vector3(start.x + (end.x - start.x) * 0.5f, end.y, end.z), PlayerPointType.WALK),
					new PlayerPathPoint(end, PlayerPointType.STOP)
				};
			}
		}

		if(startHeight == endHeight)
		{
			if(_points == null || _points.Length == 4)
			{
				_points = new PlayerPathPoint[]
				{
					new PlayerPathPoint(start, PlayerPointType.WALK),
					new PlayerPathPoint(end, PlayerPointType.STOP)
				};
			}
		}

		// Inner corners are recomputed left to right, each one from the already-updated previous
		// point, which keeps the chain axis-aligned.
		_points[0].position = start;
		_points[_points.Length - 1].position = end;

		for(int i = 1; i < _points.Length - 1; i++)
		{
			_points[i].UpdatePosition(_points[i - 1].position, _points[i + 1].position);
		}
	}

	public PlayerPointType GetPointType(int ind)
	{
		return _points[ind].type;
	}

	/// <summary>
	/// Splits the segment from point ind to ind + 1 with two corners at its midpoint. They stay
	/// stacked at that midpoint until Update or the indexer re-derives them.
	/// </summary>
	public void AddPoint(int ind)
	{
		if(ind < 0 || ind >= _points.Length - 1)
		{
			return;
		}

		List<PlayerPathPoint> full = new List<PlayerPathPoint>(_points);
		PlayerPointType t = _points[ind].type;
		Vector3 midPoint = _points[ind].position + (_points[ind + 1].position - _points[ind].position) * 0.5f;
		// After a WALK point the pair is CLIMB then WALK, otherwise WALK then CLIMB, so WALK and
		// non-WALK corners keep alternating.
		full.Insert(ind + 1, new PlayerPathPoint(midPoint, t == PlayerPointType.WALK ? PlayerPointType.CLIMB : PlayerPointType.WALK));
		full.Insert(ind + 2, new PlayerPathPoint(midPoint, t == PlayerPointType.WALK ? PlayerPointType.WALK : PlayerPointType.CLIMB));

		_points = full.ToArray();
	}

	public void RemovePoint(int ind)
	{
		if(ind <= 0 || ind >= _points.Length - 1)
		{
			return;
		}

		// Paths of 4 points or fewer keep their shape, so removal never undoes the single climb or
		// fall.
		if(_points.Length <= 4)
		{
			return;
		}

		List<PlayerPathPoint> full = new List<PlayerPathPoint>(_points);
		PlayerPointType t = _points[ind].type;

		full.RemoveAt(ind);
		// The corner's partner goes with it: for W,C,W,C,W,S removing index 2 also removes index
		// 1, leaving W,C,W,S; a non-WALK index removes itself and the WALK after it.
		if(t == PlayerPointType.WALK)
		{
			full.RemoveAt(ind - 1);
		}
		else
		{
			full.RemoveAt(ind);
		}

		_points = full.ToArray();

		for(int i = 1; i < _points.Length - 1; i++)
		{
			_points[i].UpdatePosition(_points[i - 1].position, _points[i + 1].position);
		}
	}

	/// <summary>
	/// Turns the corners into runtime move points and spawns a ladder or chute at each vertical
	/// corner, so calling it places objects in the scene.
	/// </summary>
	public SelectedPlayerPathMovePoint[] GeneratePath(Ladder ladder, Chute chute)
	{
		SelectedPlayerPathMovePoint[] full = new SelectedPlayerPathMovePoint[_points.Length];

		full[0] = new SelectedPlayerPathMovePoint(_points[0].position, PlayerPointType.WALK);
		full[full.Length - 1] = new SelectedPlayerPathMovePoint(_points[_points.Length - 1].position, PlayerPointType.STOP);

		for(int i = 1; i < _points.Length - 1; i++)
		{
			if(_points[i].type == PlayerPointType.WALK)
			{
				full[i] = new SelectedPlayerPathMovePoint(_points[i].position, PlayerPointType.WALK);
			}
			else
			{
				if(_points[i + 1].position.y > _points[i].position.y)
				{
					// The ladder starts one unit below the corner, and its height is the rounded
					// rise to the next point.
					Ladder l = UnityEngine.Object.Instantiate(ladder, _points[i].position - new Vector3(0f, 1f, 0f), Quaternion.identity);
					l.height = Mathf.RoundToInt(_points[i + 1].position.y - _points[i].position.y);
					l.Create();
					full[i] = new SelectedPlayerPathMovePoint(_points[i].position, PlayerPointType.CLIMB);
				}
				else
				{
					RaycastHit hit;
					Physics.Raycast(_points[i].position, Vector3.down, out hit, 1000f, 65537);
					// The ray length is measured from the corner, and one unit is taken off before
					// the comparison below.
					hit.distance -= 1f;
					Debug.Log(hit.distance);

					PlayerPointType t = PlayerPointType.FALL;

					// A drop that matches the ground below is a plain FALL, otherwise a chute is
					// built. For example, a drop from y 10 to 4 is 6; a ray of 7 becomes 6, so it
					// falls, while a ray of 3 becomes 2, a gap of 4, so a chute of height 8 is
					// made.
					if(Mathf.Abs(_points[i].position.y - _points[i + 1].position.y - hit.distance) > 1f)
					{
						Chute c = UnityEngine.Object.Instantiate(chute, _points[i].position + new Vector3(0f, 1f, 0f), Quaternion.identity);
						c.height = Mathf.RoundToInt(_points[i].position.y - _points[i + 1].position.y) + 2;
						c.Create();

						t = PlayerPointType.SLIDE;
					}

					full[i] = new SelectedPlayerPathMovePoint(_points[i].position, t);
				}
			}
		}

		return full;
	}

	public void Draw(bool drawCap = false)
	{
		if(!pathEnabled)
		{
			return;
		}

		if(drawCap)
		{
			Gizmos.color = Color.blue;
			Gizmos.DrawCube(_points[_points.Length - 1].position, Vector3.one * 2f);
		}

		// Cyan spheres mark only the inner corners; the first point is skipped here and the last
		// is never reached by the loop.
		for(int i = 0; i < _points.Length - 1; i++)
		{
			Gizmos.color = Color.white;
			Gizmos.DrawLine(_points[i].position, _points[i + 1].position);
			Gizmos.color = Color.cyan;
			if(i != 0)
			{
				Gizmos.DrawSphere(_points[i].position, 0.5f);
			}
		}
	}

	/// <summary>
	/// Writes the enabled flag, the point count and each point, in the order the reader constructor
	/// expects.
	/// </summary>
	public void Serialize(BinaryWriter writer)
	{
		writer.Write(pathEnabled);
		writer.Write(_points.Length);
		for(int i = 0; i < _points.Length; i++)
		{
			_points[i].Serialize(writer);
		}
	}

	/// <summary>
	/// Moves every point left by offset world units, used when the owning segment shifts after
	/// earlier segments are removed.
	/// </summary>
	public void OffsetPoints(int offset)
	{
		for(int i = 0; i < _points.Length; i++)
		{
			_points[i].position.x -= offset;
		}
	}
}

/// <summary>
/// Holds the firing rows of one segment and the move paths from each of them to every firing row of
/// the next segment.
/// </summary>
[Serializable]
public class PlayerFiringPointCollection
{
	/// <summary>
	/// Each entry is a grid row (y) at column _index * segmentWidth + 1; the indexer setter keeps
	/// them distinct.
	/// </summary>
	[SerializeField][HideInInspector] protected int[] _firingPoints;
	[SerializeField][HideInInspector] protected LevelBaseSettings _settings;
	/// <summary>
	/// The path from own point i to next point k sits at i * nextCount + k.
	/// </summary>
	[SerializeField][HideInInspector] protected PlayerMovePath[] _paths;
	[SerializeField][HideInInspector] protected int _index;
	public TutorialQueue tutorial;

	/// <summary>
	/// Starts with one firing point at row 0 and no paths until UpdatePaths links it to a next
	/// collection.
	/// </summary>
	public PlayerFiringPointCollection(LevelBaseSettings s, int ind)
	{
		_settings = s;
		_index = ind;
		_firingPoints = new int[1];
		_paths = new PlayerMovePath[0];
	}

	/// <summary>
	/// Reads the tutorial name, the firing rows and then the paths, mirroring Serialize.
	/// </summary>
	public PlayerFiringPointCollection(LevelBaseSettings s, int ind, BinaryReader reader)
	{
		_settings = s;
		_index = ind;
		tutorial = TutorialQueue.Load(reader.ReadString());
		_firingPoints = new int[reader.ReadInt32()];
		for(int i = 0; i < _firingPoints.Length; i++)
		{
			_firingPoints[i] = reader.ReadInt32();
		}
		_paths = new PlayerMovePath[reader.ReadInt32()];
		for(int i = 0; i < _paths.Length; i++)
		{
			_paths[i] = new PlayerMovePath(reader);
		}
	}

	public int firingPoints
	{
		get
		{
			return _firingPoints.Length;
		}
	}

	public int this[int ind]
	{
		get
		{
			return _firingPoints[ind];
		}
		// A row already used by another firing point is rejected silently, leaving the old value.
		set
		{
			if(_firingPoints[ind] == value)
			{
				return;
			}

			for(int i = 0; i < _firingPoints.Length; i++)
			{
				if(i == ind)
				{
					continue;
				}
				if(_firingPoints[i] == value)
				{
					return;
				}
			}

			_firingPoints[ind] = value;
		}
	}

	public LevelBaseSettings settings
	{
		get
		{
			return _settings;
		}
		set
		{
			_settings = value;
		}
	}

	public int index
	{
		get
		{
			return _index;
		}
		set
		{
			_index = value;
		}
	}

	/// <summary>
	/// Resizes the path array to own count times next count and re-pins every path to its pair of
	/// rows. With 2 own and 3 next points there are 6 paths, and own point 1 to next point 2 is
	/// path 5. A null next leaves the paths alone.
	/// </summary>
	public void UpdatePaths(PlayerFiringPointCollection next)
	{
		if(next == null)
		{
			return;
		}
		int[] nextPoints = next._firingPoints;
		int len = _firingPoints.Length * nextPoints.Length;
		// Old paths are reused by flat position rather than by pair, and new slots get fresh
		// enabled paths.
		if(_paths == null || _paths.Length != len)
		{
			PlayerMovePath[] newPaths = new PlayerMovePath[len];
			for(int i = 0; i < newPaths.Length; i++)
			{
				if(_paths == null || _paths.Length <= i)
				{
					newPaths[i] = new PlayerMovePath();
				}
				else
				{
					newPaths[i] = _paths[i];
				}
			}
			_paths = newPaths;
		}

		int l = nextPoints.Length;
		for(int i = 0; i < _firingPoints.Length; i++)
		{
			for(int k = 0; k < l; k++)
			{
				_paths[i * l + k].Update(_settings, _index, _firingPoints[i], nextPoints[k]);
			}
		}
	}

	public void AddPoint(PlayerFiringPointCollection next)
	{
		// At most six firing points per collection.
		if(_firingPoints.Length >= 6)
		{
			return;
		}

		List<int> newFP = new List<int>(_firingPoints);
		int newPoint = 0;
		// Takes the lowest row from 0 upward that no firing point uses yet.
		for(int i = 0; i < _settings.height; i++)
		{
			bool good = true;
			for(int fP = 0; fP < _firingPoints.Length; fP++)
			{
				if(_firingPoints[fP] == i)
				{
					good = false;
					break;
				}
			}

			if(good)
			{
				newPoint = i;
				break;
			}
		}

		newFP.Add(newPoint);
		_firingPoints = newFP.ToArray();

		UpdatePaths(next);
	}

	public void RemovePoint(PlayerFiringPointCollection next, int index)
	{
		if(_firingPoints.Length <= 1)
		{
			return;
		}

		List<int> newFP = new List<int>(_firingPoints);
		newFP.RemoveAt(index);
		// A collection with no next has no outgoing paths to trim.
		if(next == null)
		{
			_firingPoints = newFP.ToArray();
			return;
		}

		int[] nextPoints = next._firingPoints;
		int len = newFP.Count * nextPoints.Length;
		PlayerMovePath[] newPaths = new PlayerMovePath[len];
		int counter = 0;

		for(int i = 0; i < _paths.Length; i++)
		{
			// Drops the block of paths that leave the removed point. With 3 own and 2 next points,
			// removing point 1 drops paths 2 and 3.
			if(i / nextPoints.Length == index)
			{
				continue;
			}
			newPaths[counter] = _paths[i];
			counter++;
		}

		_firingPoints = newFP.ToArray();
		_paths = newPaths;
	}

	/// <summary>
	/// Must run after next has already removed its point, because the old stride is taken as next's
	/// current count plus one.
	/// </summary>
	public void OnNextPointRemoved(int index, PlayerFiringPointCollection next)
	{
		if(next == null)
		{
			return;
		}
		int[] nextPoints = next._firingPoints;
		int len = _firingPoints.Length * nextPoints.Length;
		PlayerMovePath[] newPaths = new PlayerMovePath[len];
		int counter = 0;
		// For example, next went from 3 points to 2, so j is 3; removing point 1 skips paths 1 and
		// 4 and keeps 0, 2, 3 and 5.
		int j = nextPoints.Length + 1;
		for(int i = 0; i < _paths.Length; i++)
		{
			if(i % j == index)
			{
				continue;
			}
			newPaths[counter] = _paths[i];
			counter++;
		}
		_paths = newPaths;
	}

	public SelectedPlayerPathMovePoint[] GeneratePath(int pointIndex, int pathIndex, PlayerFiringPointCollection next, Ladder l, Chute c)
	{
		if(next == null)
		{
			return null;
		}
		return _paths[pointIndex * next._firingPoints.Length + pathIndex].GeneratePath(l, c);
	}

	public void Draw(int pointIndex, int pathIndex, PlayerFiringPointCollection next)
	{
		Gizmos.color = Color.blue;
		for(int i = 0; i < _firingPoints.Length; i++)
		{
			Vector3 pos = GridUtils.PositionAtPoint(_settings.width, _settings.height, new GridPoint(_index * _settings.segmentWidth + 1, _firingPoints[i]), _settings.scale);
			Gizmos.DrawCube(pos, Vector3.one * 2f);
		}

		if(_paths == null || _paths.Length == 0)
		{
			return;
		}

		if(pointIndex >= 0)
		{
			if(next == null)
			{
				return;
			}
			PlayerMovePath p = _paths[pointIndex * next._firingPoints.Length + pathIndex];
			if(p == null)
			{
				return;
			}
			p.Draw(true);
		}
		else
		{
			for(int i = 0; i < _paths.Length; i++)
			{
				_paths[i].Draw();
			}
		}
	}

	public Vector3 GetFiringPointPosition(int f)
	{
		return GridUtils.PositionAtPoint(_settings.width, _settings.height, new GridPoint(_index * _settings.segmentWidth + 1, _firingPoints[f]), _settings.scale);
	}

	public int GetFiringPointIndex(int f)
	{
		return GridUtils.PointToIndex(_settings.width, _settings.height, new GridPoint(_index * _settings.segmentWidth + 1, _firingPoints[f]));
	}

	public void SetFiringPointPosition(int f, Vector3 point)
	{
		GridPoint gP = GridUtils.PointAtPosition(_settings.width, _settings.height, point, false, _settings.scale);
		this[f] = gP.y;
	}

	public PlayerMovePath GetPlayerPath(int pointIndex, int pathIndex, PlayerFiringPointCollection next)
	{
		if(next == null)
		{
			return null;
		}
		return _paths[pointIndex * next._firingPoints.Length + pathIndex];
	}

	public bool GetPathEnabled(int pointIndex, int pathIndex, PlayerFiringPointCollection next)
	{
		if(next == null)
		{
			return false;
		}
		return _paths[pointIndex * next._firingPoints.Length + pathIndex].pathEnabled;
	}

	public void SetPathEnabled(bool val, int pointIndex, int pathIndex, PlayerFiringPointCollection next)
	{
		if(next == null)
		{
			return;
		}
		PlayerMovePath p = _paths[pointIndex * next._firingPoints.Length + pathIndex];
		if(p.pathEnabled == val)
		{
			return;
		}
		// Disabling is refused when it would leave this firing point with no enabled outgoing
		// path.
		if(!val)
		{
			if(GetEnabledPathCount(pointIndex, next) <= 1)
			{
				return;
			}
		}
		p.pathEnabled = val;
	}

	public int GetEnabledPathCount(int pointIndex, PlayerFiringPointCollection next)
	{
		if(next == null)
		{
			return 0;
		}
		int c = 0;
		for(int i = 0; i < next._firingPoints.Length; i++)
		{
			if(_paths[pointIndex * next._firingPoints.Length + i].pathEnabled)
			{
				c++;
			}
		}
		return c;
	}

	/// <summary>
	/// Returns the next-segment point of an enabled path picked at random. With flags T,F,T the
	/// count is 2, and a draw of 1 steps past path 0, skips path 1 and returns 2; with no enabled
	/// path it returns -1.
	/// </summary>
	public int GetRandomPathIndex(int pointIndex, PlayerFiringPointCollection next)
	{
		int c = GetEnabledPathCount(pointIndex, next);
		int ind = UnityEngine.Random.Range(0, c);

		for(int i = 0; i < next._firingPoints.Length; i++)
		{
			if(_paths[pointIndex * next._firingPoints.Length + i].pathEnabled == false)
			{
				continue;
			}

			if(ind > 0)
			{
				ind--;
			}
			else
			{
				return i;
			}
		}

		return -1;
	}

	public List<int> GetFiringPointsList()
	{
		List<int> l = new List<int>(_firingPoints.Length);
		for(int i = 0; i < _firingPoints.Length; i++)
		{
			l.Add(GridUtils.PointToIndex(_settings.width, _settings.height, new GridPoint(_index * _settings.segmentWidth + 1, _firingPoints[i])));
		}
		return l;
	}

	/// <summary>
	/// Writes the tutorial name or an empty string, then the rows and the paths; null paths are
	/// written as a count of 0.
	/// </summary>
	public void Serialize(BinaryWriter writer)
	{
		if(tutorial != null)
		{
			writer.Write(tutorial.name);
		}
		else
		{
			writer.Write(string.Empty);
		}

		writer.Write(_firingPoints.Length);
		for(int i = 0; i < _firingPoints.Length; i++)
		{
			writer.Write(_firingPoints[i]);
		}
		if(_paths != null)
		{
			writer.Write(_paths.Length);
		}
		else
		{
			writer.Write(0);
			return;
		}
		for(int i = 0; i < _paths.Length; i++)
		{
			_paths[i].Serialize(writer);
		}
	}

	/// <summary>
	/// Discards every path edit and enable flag, then rebuilds default paths toward next; with a
	/// null next the paths stay null.
	/// </summary>
	public void ResetPaths(PlayerFiringPointCollection next)
	{
		_paths = null;
		UpdatePaths(next);
	}

	public void OffsetPathPoints(int offset)
	{
		if(_paths == null)
		{
			return;
		}
		for(int i = 0; i < _paths.Length; i++)
		{
			_paths[i].OffsetPoints(offset);
		}
	}
}

/// <summary>
/// Owns one firing-point collection per area of the level settings and keeps the paths of
/// neighbouring collections consistent when points change.
/// </summary>
[System.Serializable]
public class PlayerPath
{
	[SerializeField][HideInInspector] protected PlayerFiringPointCollection[] _collections;
	[SerializeField][HideInInspector] protected LevelBaseSettings _settings;
	/// <summary>
	/// These selection indices only steer Draw; a collection index below 0 draws everything.
	/// </summary>
	[HideInInspector] public int selectedPathIndex;
	[HideInInspector] public int selectedCollectionIndex = -1;
	[HideInInspector] public int selectedFiringPointIndex = -1;

	public PlayerPath(LevelBaseSettings s)
	{
		_settings = s;
		InitializeCollections();
	}

	/// <summary>
	/// Loads settings by name, then each collection with its position as its index.
	/// </summary>
	public PlayerPath(BinaryReader reader)
	{
		_settings = LevelBaseSettings.LoadSettings(reader.ReadString());
		_collections = new PlayerFiringPointCollection[reader.ReadInt32()];
		for(int i = 0; i < _collections.Length; i++)
		{
			_collections[i] = new PlayerFiringPointCollection(_settings, i, reader);
		}
	}

	public int collections
	{
		get
		{
			if(_collections == null)
			{
				return 0;
			}
			else
			{
				return _collections.Length;
			}
		}
	}

	public int this[int i]
	{
		get
		{
			return _collections[i].firingPoints;
		}
	}

	public int this[int i, int j]
	{
		get
		{
			return _collections[i][j];
		}
		// Both the collection's outgoing paths and the previous collection's incoming paths depend
		// on this row, so both are re-pinned.
		set
		{
			if(_collections[i][j] == value)
			{
				return;
			}

			_collections[i][j] = value;

			PlayerFiringPointCollection next = i >= _collections.Length - 1 ? null : _collections[i + 1];

			_collections[i].UpdatePaths(next);
			if(i > 0)
			{
				_collections[i - 1].UpdatePaths(_collections[i]);
			}
		}
	}

	public LevelBaseSettings settings
	{
		get
		{
			return _settings;
		}
		// Assigning different settings rebuilds every collection from scratch, dropping all firing
		// points and paths.
		set
		{
			if(_settings == value)
			{
				return;
			}

			_settings = value;
			InitializeCollections();
		}
	}

	public void AddPoint(int c)
	{
		if(_collections[c].firingPoints >= 6)
		{
			return;
		}

		PlayerFiringPointCollection next = c >= _collections.Length - 1 ? null : _collections[c + 1];

		// Adding a point grows this collection's outgoing paths, and the previous collection's
		// path array grows by stride below.
		_collections[c].AddPoint(next);
		if(c > 0)
		{
			_collections[c - 1].UpdatePaths(_collections[c]);
		}
	}

	public void RemovePoint(int c, int fP)
	{
		if(_collections[c].firingPoints <= 1)
		{
			return;
		}

		PlayerFiringPointCollection next = c >= _collections.Length - 1 ? null : _collections[c + 1];

		// The removal in collection c must come first, because OnNextPointRemoved infers the old
		// point count from collection c's new one.
		_collections[c].RemovePoint(next, fP);

		if(c > 0)
		{
			_collections[c - 1].OnNextPointRemoved(fP, _collections[c]);
		}
	}

	public Vector3 GetFiringPointPosition(int c, int f)
	{
		return _collections[c].GetFiringPointPosition(f);
	}

	public void SetFiringPointPosition(int c, int f, Vector3 p)
	{
		int prevVal = _collections[c][f];
		_collections[c].SetFiringPointPosition(f, p);
		// Paths are updated only when the row really changed; a duplicate row is rejected and
		// returns here.
		if(prevVal == _collections[c][f])
		{
			return;
		}

		PlayerFiringPointCollection next = c >= _collections.Length - 1 ? null : _collections[c + 1];

		_collections[c].UpdatePaths(next);
		if(c > 0)
		{
			_collections[c - 1].UpdatePaths(_collections[c]);
		}
	}

	public PlayerMovePath GetMovePath(int c, int f, int p)
	{
		PlayerFiringPointCollection next = c >= _collections.Length - 1 ? null : _collections[c + 1];
		return _collections[c].GetPlayerPath(f, p, next);
	}

	public bool GetPlayerMovePathEnabled(int c, int f, int p)
	{
		PlayerFiringPointCollection next = c >= _collections.Length - 1 ? null : _collections[c + 1];
		return _collections[c].GetPathEnabled(f, p, next);
	}

	public void SetPlayerMovePathEnabled(bool val, int c, int f, int p)
	{
		PlayerFiringPointCollection next = c >= _collections.Length - 1 ? null : _collections[c + 1];
		_collections[c].SetPathEnabled(val, f, p, next);
	}

	public int GetEnabledPathCount(int c, int f)
	{
		PlayerFiringPointCollection next = c >= _collections.Length - 1 ? null : _collections[c + 1];
		return _collections[c].GetEnabledPathCount(f, next);
	}

	public void SetPathCollectionTutorial(TutorialQueue t, int ind)
	{
		_collections[ind].tutorial = t;
	}

	public TutorialQueue GetPathCollectionTutorial(int ind)
	{
		return _collections[ind].tutorial;
	}

	/// <summary>
	/// Builds one random route at runtime: a start point drawn from the first collection, then one
	/// enabled path per pair of segments, spawning ladders, chutes, fire points and a blockade
	/// along the way.
	/// </summary>
	public SelectedPlayerPathPoint[] GeneratePath(FirePoint firePoint, Transform blockade, int shotsAtEnd)
	{
		Ladder ladder = (Resources.Load("ReferencedAssets/ladder") as GameObject).GetComponent<Ladder>();
		Chute chute = (Resources.Load("ReferencedAssets/chute") as GameObject).GetComponent<Chute>();
		SelectedPlayerPathPoint[] full = new SelectedPlayerPathPoint[_collections.Length];
		bool spawnBlockade = full.Length > 1;

		int index = UnityEngine.Random.Range(0, _collections[0].firingPoints);

		for(int i = 0; i < _collections.Length - 1; i++)
		{
			int randIndex = _collections[i].GetRandomPathIndex(index, _collections[i + 1]);
			SelectedPlayerPathMovePoint[] movePoints = _collections[i].GeneratePath(index, randIndex, _collections[i + 1], ladder, chute);
			// Every stop before the last gets 1 shot, so the FirePoint check that follows only
			// passes for the final stop.
			full[i] = new SelectedPlayerPathPoint(_collections[i].GetFiringPointPosition(index), _collections[i].GetFiringPointIndex(index), 1, index, movePoints, _collections[i].tutorial);
			if(full[i].shots > 1)
			{
				if(spawnBlockade)
				{
					Vector3 pos = full[i].position - new Vector3(0f, 1f, 0f);
					FirePoint f = UnityEngine.Object.Instantiate(firePoint, pos, Quaternion.identity);
					f.SetShots(full[i].shots);
					full[i].firingPoint = f;
				}
			}
			// The chosen path's target becomes the firing point used in the next collection.
			index = randIndex;
		}

		// The last stop gets shotsAtEnd and no move points.
		full[full.Length - 1] = new SelectedPlayerPathPoint(_collections[_collections.Length - 1].GetFiringPointPosition(index), _collections[_collections.Length - 1].GetFiringPointIndex(index), shotsAtEnd, index, null, _collections[_collections.Length - 1].tutorial);
		Vector3 p = full[full.Length - 1].position - new Vector3(0f, 1f, 0f);
		if(full[full.Length - 1].shots > 1)
		{
			if(spawnBlockade)
			{
				FirePoint f = UnityEngine.Object.Instantiate(firePoint, p, Quaternion.identity);
				f.SetShots(full[full.Length - 1].shots);
				full[full.Length - 1].firingPoint = f;
			}
		}

		// The blockade goes one unit under the final stop, and only when the route spans more than
		// one collection.
		if(spawnBlockade)
		{
			UnityEngine.Object.Instantiate(blockade, p, Quaternion.identity);
		}

		return full;
	}

	public List<int> GetFiringPointsList(int ind)
	{
		return _collections[ind].GetFiringPointsList();
	}

	public void Draw()
	{
		if(selectedCollectionIndex >= 0)
		{
			PlayerFiringPointCollection next = selectedCollectionIndex >= _collections.Length - 1 ? null : _collections[selectedCollectionIndex + 1];
			_collections[selectedCollectionIndex].Draw(selectedFiringPointIndex, selectedPathIndex, next);
		}
		else
		{
			for(int c = 0; c < _collections.Length; c++)
			{
				_collections[c].Draw(-1, 0, null);
			}
		}
	}

	public void Serialize(BinaryWriter writer)
	{
		writer.Write(_settings.name);
		writer.Write(_collections.Length);
		for(int i = 0; i < _collections.Length; i++)
		{
			_collections[i].Serialize(writer);
		}
	}

	/// <summary>
	/// Applies new settings after the listed segment indices are removed, keeping the surviving
	/// collections in order.
	/// </summary>
	public void RemoveSegments(LevelBaseSettings s, int[] segments)
	{
		_settings = s;

		PlayerFiringPointCollection[] newCollections = new PlayerFiringPointCollection[_settings.areas];

		int counter = 0;
		bool removed = false;
		for(int i = 0; i < _collections.Length; i++)
		{
			// removed stays true across removed segments until the next survivor, which marks the
			// previous survivor's paths as pointing to a different segment.
			if(Array.IndexOf<int>(segments, i) >= 0)
			{
				removed = true;
				continue;
			}
			newCollections[counter] = _collections[i];
			newCollections[counter].settings = _settings;
			newCollections[counter].index = counter;
			if(counter > 0)
			{
				if(removed)
				{
					newCollections[counter - 1].ResetPaths(newCollections[counter]);
				}
				else
				{
					// The previous survivor moved left by i - counter segments. For example,
					// removing segment 1 of 0 to 3 shifts old segment 2's paths by one
					// physicalSegmentWidth.
					newCollections[counter - 1].OffsetPathPoints((i - counter) * _settings.physicalSegmentWidth);
				}
			}
			counter++;
			removed = false;
		}

		_collections = newCollections;
		// The last collection has no next, so its paths are cleared to null; the loop then re-pins
		// every pair to the new settings.
		_collections[_collections.Length - 1].ResetPaths(null);
		for(int i = 1; i < _collections.Length; i++)
		{
			_collections[i - 1].UpdatePaths(_collections[i]);
		}
	}

	/// <summary>
	/// Without settings nothing is built. Otherwise each area gets one firing point at row 0, and
	/// each collection is linked to the one after it as soon as that one exists.
	/// </summary>
	protected void InitializeCollections()
	{
		if(_settings == null)
		{
			return;
		}
		_collections = new PlayerFiringPointCollection[_settings.areas];

		for(int i = 0; i < _collections.Length; i++)
		{
			_collections[i] = new PlayerFiringPointCollection(_settings, i);
			if(i > 0)
			{
				_collections[i - 1].UpdatePaths(_collections[i]);
			}
		}
	}
}
