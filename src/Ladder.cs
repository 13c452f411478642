/*
 * With a one in odds chance, a ladder keeps itself, adds a box collider and stacks pieces two
 * units apart, capped by a top piece. Otherwise it destroys its own GameObject. CreateCollider
 * caches the transform that Create and target read, so target is only usable after Create keeps
 * the ladder.
 */
using UnityEngine;

public class Ladder : MonoBehaviour
{
	public int height;
	public int odds;

	public Transform ladderPiece;
	public Transform ladderTopPiece;
	
	protected Transform _transform;
	
	public Ladder() : base()
	{
	}
	
	public Vector3 target
	{
		get
		{
			return _transform.position + new Vector3(0f, height, 0f);
		}
	}
	
	public void Create()
	{
		if (Random.Range(0, odds) != 0)
		{
			Destroy(this.gameObject);
			return;
		}
		
		CreateCollider();
	
		// For example, height 7 gives half 3, which places pieces at y 0, 2 and 4 and the top
		// piece at y 6.
		int half = height / 2;
		for (int i = 0; i <= half; i++)
		{
			Transform piece;
			
			if (i < half)
			{
				piece = Instantiate(ladderPiece);
			}
			else
			{
				piece = Instantiate(ladderTopPiece);
			}
			
			piece.parent = _transform;
			piece.localPosition = new Vector3(0f, i * 2, -4.5f);
		}
	}
	
	public void CreateCollider()
	{
		_transform = transform;
		BoxCollider collider = gameObject.AddComponent<BoxCollider>();
		
		collider.center = new Vector3(0f, 0.5f, 0.5f);
		collider.size = new Vector3(1f, 1f, 5f);
	}
}
