using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A group of spawn cells (one LevelSpawns) and the cells picked for the current pass. Each pick
/// carries how easily the firing points that see its segment reach it, averaged over them, and the
/// picks are sorted easiest first, so a pick at a fraction of the list is a pick by difficulty.
/// </summary>
[System.Serializable]
public class SpawnSettings
{
	public const int firingPointBounces = 10;

	// Shots sampled from each firing point of the loaded level, shared by every group and kept
	// while the same level is played again (see LoadFiringPoints).
	protected static string _firingPointsLevel;
	protected static Dictionary<int, FiringPoint> _firingPoints = new Dictionary<int, FiringPoint>();

	public LevelSpawns spawns;

	protected List<SelectedSpawn> _selectedSpawns = new List<SelectedSpawn>(30);
	protected Dictionary<int, FiringPointWeights> _weights = new Dictionary<int, FiringPointWeights>();

	public SpawnSettings(LevelBaseSettings s)
	{
		spawns = new LevelSpawns(s);
	}

	public SpawnSettings(BinaryReader reader)
	{
		spawns = new LevelSpawns(reader);
	}

	/// <summary>
	/// Firing points are sampled with physics when first needed. Another level drops the samples.
	/// </summary>
	public static void LoadFiringPoints(string level)
	{
		if (level == _firingPointsLevel)
			return;
		_firingPointsLevel = level;
		_firingPoints.Clear();
	}

	public void BeginLoad()
	{
		_selectedSpawns.Clear();
		_weights.Clear();
	}

	/// <summary>
	/// Picks the spawns of one segment. k0, k1 and k2 are the grid indices of the current and the
	/// next two firing points; an index off the grid (no such point) is left out.
	/// </summary>
	public void SelectSpawns(int segment, int k0, int k1, int k2)
	{
		_selectedSpawns.Clear();
		AddSegment(segment, k0, k1, k2);
		SortSelectedSpawns();
	}

	/// <summary>
	/// Picks the spawns of a whole screen, the segment given and the ones after it on screen.
	/// </summary>
	public void SelectAllSpawns(int segment, int k0, int k1, int k2)
	{
		_selectedSpawns.Clear();
		for (int i = 0; i < LevelSpawnConstants.segmentsPerScreen; i++)
			AddSegment(segment + i, k0, k1, k2);
		SortSelectedSpawns();
	}

	public virtual void Serialize(BinaryWriter writer)
	{
		spawns.Serialize(writer);
	}

	protected void AddSegment(int segment, int k0, int k1, int k2)
	{
		if (segment < 0)
			return;
		List<int> indices = spawns.SegmentIndices(segment);
		if (indices == null)
			return;
		List<SpawnMarker> markers = spawns.SegmentMarkers(segment);
		float[][] weights = new float[][] { SegmentWeights(k0, segment), SegmentWeights(k1, segment), SegmentWeights(k2, segment) };

		for (int i = 0; i < indices.Count; i++)
		{
			float total = 0f;
			int count = 0;
			for (int j = 0; j < weights.Length; j++)
			{
				if (weights[j] == null)
					continue;
				total += weights[j][i];
				count++;
			}

			SelectedSpawn s = new SelectedSpawn();
			s.index = indices[i];
			s.weight = count > 0 ? total / count : 0f;
			s.marker = (markers != null && i < markers.Count) ? markers[i] : null;
			_selectedSpawns.Add(s);
		}
	}

	/// <summary>
	/// Easiest first; equal weights keep the grid order, so the same level picks the same way.
	/// </summary>
	protected void SortSelectedSpawns()
	{
		_selectedSpawns.Sort(delegate(SelectedSpawn a, SelectedSpawn b)
		{
			if (a.weight != b.weight)
				return b.weight.CompareTo(a.weight);
			return a.index.CompareTo(b.index);
		});
	}

	/// <summary>
	/// The weights firing point k gives the spawns of segment, or null when k is no firing point or
	/// the segment is not on its screen.
	/// </summary>
	protected float[] SegmentWeights(int k, int segment)
	{
		if (k < 0 || k >= spawns.width * spawns.height)
			return null;
		int firingSegment = (k % spawns.width) / spawns.segmentWidth;
		int offset = segment - firingSegment;
		if (offset < 0 || offset >= LevelSpawnConstants.segmentsPerScreen)
			return null;

		FiringPointWeights w;
		if (!_weights.TryGetValue(k, out w))
		{
			FiringPoint f;
			if (!_firingPoints.TryGetValue(k, out f))
			{
				f = new FiringPoint(spawns, firingPointBounces, k);
				_firingPoints[k] = f;
			}
			w = spawns.CalculateFiringPointWeights(f, firingSegment);
			_weights[k] = w;
		}
		return w != null ? w[offset] : null;
	}
}
