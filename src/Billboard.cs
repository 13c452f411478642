/*
 * Builds a framed rectangle mesh from tiled edge pieces, four corner meshes and a flat centre
 * quad, and saves its width and height after the base data. OnPlay may enlarge the frame near the
 * level's top and left limits, then gives the MeshFilter a new mesh from GenerateMesh. FillSide
 * splits each side into 4-, 3-, 2- and 1-unit pieces, and CombineMeshes merges all the parts into
 * one mesh.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class Billboard : SaveableObject
{
	/// <summary>
	/// Each side array is indexed by piece length minus one, which is how FillSide picks from it.
	/// </summary>
	public Mesh[] meshesTop;
	public Mesh[] meshesBottom;
	public Mesh[] meshesLeft;
	public Mesh[] meshesRight;
	
	public Mesh meshTopLeft;
	public Mesh meshTopRight;
	public Mesh meshBottomLeft;
	public Mesh meshBottomRight;
	
	#region Properties
	
	[SerializeField, HideInInspector]protected int _width = 6;
	public int width
	{
		get{ return _width;}
		set
		{
			if(_width == value)
				return;
			
			_width = value;
			
			ClampWidth();
		}
	}

	[SerializeField, HideInInspector]protected int _height = 6;
	public int height
	{
		get{ return _height;}
		set
		{
			if(_height == value)
				return;

			_height = value;
			
			ClampHeight();

		}
	}

	#endregion

	
	public override void SerializeData(BinaryWriter writer)
	{
		base.SerializeData(writer);

		// Width is written before height, the same order in which DeserializeData reads them.
		writer.Write(_width);
		writer.Write(_height);
	}
	
	public override void DeserializeData(BinaryReader reader, byte version)
	{
		base.DeserializeData(reader, version);

		// These values are read straight into the fields, so the setters' minimum of 5 is skipped.
		_width = reader.ReadInt32();
		_height = reader.ReadInt32();

	}
	
	public override void OnPlay()
	{
		base.OnPlay();
		
		Transform t = transform;

		// The frame grows upward when its top edge reaches y 20: with y 17 and height 6, the
		// bottom stays at 14 and the top becomes 25.
		if(t.position.y + _height * 0.5f >= 20.0f)
		{
			_height += 5;
			t.position += new Vector3(0, 2.5f, 0);
		}
		// The frame grows leftward in the same way, and its right edge stays fixed.
		if(t.position.x - _width * 0.5f <= -216.0f)
		{
			_width += 5;
			t.position += new Vector3(-2.5f, 0, 0);

		}
		
		MeshFilter m = gameObject.GetComponent<MeshFilter>();
		m.sharedMesh = GenerateMesh(true);
	}

	public Mesh GenerateMesh(bool randomize)
	{		
		// Edge pieces sit one unit outside a rectangle inset 2 from each half-size; with width 6,
		// left is -1, right is 1 and each horizontal side is 2 units long.
		float z = 10;
		
		float top = _height * 0.5f - 2;
		float bottom = _height * -0.5f + 2;
		float left = _width * -0.5f + 2;
		float right = _width * 0.5f - 2;
		
		
		int horSize = _width - 4;
		int verSize = _height - 4;
		
		List<CombineInstance> combines = new List<CombineInstance>(width * height);
		
		FillSide(new Vector3(left, top + 1, z), Vector3.right, horSize, meshesTop, combines, randomize);
		FillSide(new Vector3(left, bottom - 1, z), Vector3.right, horSize, meshesBottom, combines, randomize);
		
		FillSide(new Vector3(left - 1, top, z), Vector3.down, verSize, meshesLeft, combines, randomize);
		FillSide(new Vector3(right + 1, top, z), Vector3.down, verSize, meshesRight, combines, randomize);
		
	    combines.Add(CombineMesh(meshTopLeft, new Vector3(left - 1, top + 1, z)));
		combines.Add(CombineMesh(meshTopRight, new Vector3(right + 1, top + 1, z)));
		combines.Add(CombineMesh(meshBottomLeft, new Vector3(left - 1, bottom - 1, z)));
		combines.Add(CombineMesh(meshBottomRight, new Vector3(right + 1, bottom - 1, z)));
		
		// The centre quad has zero UVs and is destroyed once its geometry has been copied into the
		// result.
		Mesh offMesh = new Mesh();
		offMesh.vertices = new Vector3[] {new Vector3(left, top, z), new Vector3(right, top, z), new Vector3(left, bottom, z), new Vector3(right, bottom, z) };
		offMesh.triangles = new int[] { 0, 1, 2, 2, 1, 3 };
		offMesh.uv = new Vector2[] { new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, 0) };
		combines.Add(CombineMesh(offMesh, Vector3.zero));

		Mesh result = new Mesh();
		result.CombineMeshes(combines.ToArray(), true, true);
		Destroy(offMesh);
		
		// The second UV set holds each vertex's local x and y.
		Vector3[] vertices = result.vertices;
		Vector2[] thirdUV = new Vector2[vertices.Length];
		for(int i = 0; i < thirdUV.Length; i++)
		{
			thirdUV[i] = new Vector2(vertices[i].x, vertices[i].y);
		}
		
		result.uv2 = thirdUV;
		
		return result;
	}
	
	protected void FillSide(Vector3 start, Vector3 space, int size, Mesh[] meshes, List<CombineInstance> combines, bool randomize)
	{
		// This is a greedy split: a length of 9 gives two 4-unit pieces and one 1-unit piece.
		int leftSize = size;
		
		int pSize = leftSize / 4;
		leftSize = leftSize - pSize * 4;
		
		int tSize = leftSize / 3;
		leftSize = leftSize - tSize * 3;
		
		int dSize = leftSize / 2;
		leftSize = leftSize - dSize * 2;
		
		int step = leftSize;
		

		Matrix4x4 matrix = new Matrix4x4();
		matrix.SetColumn(0, Vector3.right);
		matrix.SetColumn(1, Vector3.up);
		matrix.SetColumn(2, Vector3.forward);
		
		int max = pSize + tSize + dSize + step;
		
		for(int i = 0; i < max; i++)
		{
			int stepNum = max - i;
			
			int choice;
			// A random pick over the remaining piece count lands in each size's band in proportion
			// to how many of that size are left; without randomize, the longest pieces come first.
			if(randomize)
				choice = UnityEngine.Random.Range(0, stepNum);
			else
				choice = 0;
			
			Mesh m;
			Vector3 offset;
			
			choice = choice - pSize;
			if(choice < 0)
			{
				m = meshes[3];
				pSize--;
				offset = space * 4;
			}
			else
			{
				choice = choice - tSize;
				if(choice < 0)
				{
					m = meshes[2];
					tSize--;
					offset = space * 3;
				}
				else
				{
					choice = choice - dSize;
					if(choice < 0)
					{
						m = meshes[1];
						dSize--;
						offset = space * 2;
					}
					else
					{
						m = meshes[0];
						step--;
						offset = space;
					}
				}
			}
		
			// Each piece is centred half its length ahead of start, so the pieces butt end to end.
			Vector3 pos = start + offset * 0.5f;
			matrix.SetColumn(3, new Vector4(pos.x, pos.y, pos.z, 0));
			
			CombineInstance combine = new CombineInstance();
			combine.mesh = m;
			combine.subMeshIndex = 0;
			combine.transform = matrix;
			
			combines.Add(combine);
			
			start += offset;
		}
	}
	
	protected CombineInstance CombineMesh(Mesh m, Vector3 position)
	{
		Matrix4x4 matrix = new Matrix4x4();
		matrix.SetColumn(0, Vector3.right);
		matrix.SetColumn(1, Vector3.up);
		matrix.SetColumn(2, Vector3.forward);
		matrix.SetColumn(3, new Vector4(position.x, position.y, position.z, 0));
	
		return new CombineInstance{mesh = m, subMeshIndex = 0, transform = matrix};
	}
	
	protected void ClampWidth()
	{
		int min = 5;
		
		_width = Mathf.Max(_width, min);
	}
	
	protected void ClampHeight()
	{
		int min = 5;
		
		_height = Mathf.Max(_height, min);
	}
}
