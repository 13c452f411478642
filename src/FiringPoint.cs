/*
 * Builds two per-cell heat maps for one firing cell by casting sample shots with bounces against
 * level physics. The constructors copy grid size and scale and then call SampleWeights.
 * SampleWeights fires 361 shots through SampleShot, which walks each ray segment cell by cell to
 * record bounce depth and pass counts. Draw renders the blended maps as gizmos.
 */
using UnityEngine;

public class FiringPoint
{
	public int width;
	public int height;
	public int scale;

	public int index;
	public int bounceCount;

	public float[] leastBounceWeights; // Higher for cells reached with fewer bounces
	public float[] mostShotsWeights; // Number of times shots pass through the cell

	public FiringPoint(LevelSpawns s, int bounces, int ind)
	{
		width = s.width;
		height = s.height;
		scale = s.scale;

		bounceCount = bounces;
		index = ind;

		leastBounceWeights = new float[width * height];
		mostShotsWeights = new float[width * height];

		SampleWeights();
	}

	public FiringPoint(LevelBaseSettings s, int bounces, int ind)
	{
		width = s.width;
		height = s.height;
		scale = s.scale;
		
		bounceCount = bounces;
		index = ind;
		
		leastBounceWeights = new float[width * height];
		mostShotsWeights = new float[width * height];
		
		SampleWeights();
	}

	protected void SampleWeights()
	{
		// Shots start 4 units above the cell's centre.
		Vector3 start = GridUtils.PositionAtIndex(width, height, index, scale) + new Vector3(0f, 4f, 0f);

		int c;
		// Angles run 0 to 180 degrees in half-degree steps; with the sin/cos direction below, 0
		// points up, 90 toward +x and 180 down.
		for(c = 0; c <= 360; c++)
		{
			SampleShot(start, c / 2f);
		}

		float m = 0f;
		for(int i = 0; i < mostShotsWeights.Length; i++)
		{
			m = Mathf.Max(mostShotsWeights[i], m);
		}

		// Scales pass counts so the busiest cell becomes 1.
		for(int j = 0; j < mostShotsWeights.Length; j++)
		{
			mostShotsWeights[j] /= m;
		}
	}

	protected void SampleShot(Vector3 origin, float angle)
	{
		Vector3 d = new Vector3(Mathf.Sin(angle * Mathf.Deg2Rad), Mathf.Cos(angle * Mathf.Deg2Rad), 0f);

		Vector3 po;
		Ray r = new Ray(origin + d * 0.05f, d);
		RaycastHit h;

		// The local index is the origin cell, not the field; an origin off the grid discards the
		// shot.
		int index = GridUtils.IndexAtPosition(width, height, origin, false, scale);
		if(index < 0)
		{
			return;
		}

		leastBounceWeights[index] = 1f;

		for(int b = 0; b < bounceCount; b++)
		{
			// A segment that hits nothing ends the shot, and its open path adds no cells.
			if(!Physics.Raycast(r, out h, 1000f, (1 << 0) + (1 << 11) + (1 << 12) + (1 << 15)))
			{
				break;
			}

			po = r.origin;
			d = r.direction;

			int safety = 0;

			int lastIndex = GridUtils.IndexAtPosition(width, height, po, false, scale);
			// Steps along the segment to the next whole x or y line, with safety capping it at 100
			// steps.
			for(float dist = 0f; dist < h.distance && safety < 100; safety++)
			{
                float xDelta = d.x > 0f ? Mathf.Ceil(po.x) - po.x : Mathf.Floor(po.x) - po.x;
				float yDelta = d.y > 0f ? Mathf.Ceil(po.y) - po.y : Mathf.Floor(po.y) - po.y;

				float xDist = d.x != 0f ? xDelta / d.x : Mathf.Infinity;
				float yDist = d.y != 0f ? yDelta / d.y : Mathf.Infinity;

				float distance = Mathf.Min(xDist, yDist);
				// The extra 0.01 pushes the point past the boundary so the next lookup lands in
				// the new cell.
				distance += 0.01f;

				dist += distance;
				if(dist >= h.distance)
				{
					break;
				}

				po += d * distance;

				int nIndex = GridUtils.IndexAtPosition(width, height, po, false, scale);
                if(nIndex < 0)
                {
                    break;
                }

				if(nIndex != lastIndex)
				{
					lastIndex = nIndex;
					// Keeps the best bounce depth seen: 1 on the first segment, 0.5 on the second,
					// about 0.33 on the third.
					leastBounceWeights[lastIndex] = Mathf.Max(1f / (b + 1), leastBounceWeights[lastIndex]);
					mostShotsWeights[lastIndex]++;
				}
			}
			
			// The next segment starts at the hit point, reflected about the surface normal.
			r = new Ray(h.point, Vector3.Reflect(r.direction, h.normal));
		}
	}

	public void Draw(float weightSlider)
	{
		Gizmos.color = Color.cyan;
		Gizmos.DrawSphere(GridUtils.PositionAtIndex(width, height, index, scale), 0.5f * scale);

		Color blue = new Color(0f, 0f, 1f, 0.2f);
		Color yellow = new Color(1f, 1f, 0f, 0.2f);
		Color red = new Color(1f, 0f, 0f, 0.2f);

		for(int i = 0; i < leastBounceWeights.Length; i++)
		{
			// weightSlider 0 shows bounce depth and 1 shows normalised pass counts; cells at 0 are
			// not drawn.
			float lW = Mathf.Lerp(leastBounceWeights[i], mostShotsWeights[i], weightSlider);

			if(lW == 0f)
			{
				continue;
			}

			Vector3 p = GridUtils.PositionAtIndex(width, height, i, scale);

			// Maps 0 to red, 0.5 to yellow and 1 to blue; for example 0.25 is halfway between red
			// and yellow.
			Gizmos.color = lW < 0.5f ? Color.Lerp(red, yellow, lW * 2f) : Color.Lerp(yellow, blue, (lW - 0.5f) * 2f);
			Gizmos.DrawCube(p, Vector3.one * scale);
		}
	}
}
