/*
 * Sizes a block of width by height grid units, picks its mesh from per-width tables indexed by
 * height, and keeps a box collider at that size. On Awake it either removes itself at random or
 * applies the mesh and collider.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(MeshFilter))]
public class Platform : MonoBehaviour
{
	public Mesh[] meshesWidth1;
	public Mesh[] meshesWidth2;
	public Mesh[] meshesWidth3;
	public Mesh[] meshesWidth4;
	public Mesh[] meshesWidth5;
	public Mesh mesh6x1;
	[HideInInspector][SerializeField] protected int _width = 1;
	[HideInInspector][SerializeField] protected int _height = 1;
	public int odds;

	public int width
	{
		get
		{
			return _width;
		}
		set
		{
			// Width 6 is allowed only while height is 1, so setting 6 at height 2 gives 5.
			int newWidth = _height == 1 ? Mathf.Clamp(value, 1, 6) : Mathf.Clamp(value, 1, 5);
			if(newWidth != _width)
			{
				_width = newWidth;
				SetCollider();
			}
		}
	}

	public int height
	{
		get
		{
			return _height;
		}
		set
		{
			// At most 5 tall whatever the width, since no mesh table holds a height-6 entry.
			int newHeight = Mathf.Clamp(value, 1, 5);
			if(newHeight != _height)
			{
				_height = newHeight;
				SetCollider();
			}
		}
	}

	public Mesh mesh
	{
		get
		{
			// Width w and height h read meshesWidthw[h - 1], so 3 by 2 reads meshesWidth3[1];
			// width 6 falls to mesh6x1.
			switch(_width)
			{
				case 1:
					return meshesWidth1[_height - 1];
				case 2:
					return meshesWidth2[_height - 1];
				case 3:
					return meshesWidth3[_height - 1];
				case 4:
					return meshesWidth4[_height - 1];
				case 5:
					return meshesWidth5[_height - 1];
				default:
					return mesh6x1;
			}
		}
	}

	public void Awake()
	{
		// Integer Range excludes its upper bound, so with odds 4 the block survives one time in
		// four.
		if(UnityEngine.Random.Range(0, odds) != 0)
		{
			gameObject.SetActive(false);
			GameObject.Destroy(gameObject);
		}
		else
		{
			GetComponent<MeshFilter>().sharedMesh = mesh;
			SetCollider();
		}
	}

	protected void SetCollider()
	{
		GetComponent<BoxCollider>().size = new Vector3(_width, _height, 4f);
	}
}
