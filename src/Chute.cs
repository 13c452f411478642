/*
 * Randomly keeps or removes a vertical chute and builds it downward from this object. Create rolls
 * the odds, adds a box collider and stacks one piece every 2 units below. target is the point
 * height units below the object.
 */
using UnityEngine;

public class Chute : MonoBehaviour
{
	public int height;
	public int odds;
	public Transform chutePiece;
	public Transform chuteTopPiece;
	
	public Vector3 target {
		get {
			return _transform.position + new Vector3(0, -height, 0);
		}
	}
	
	protected Transform _transform;

	public void Create()
	{
		// Range excludes its upper bound, so odds 4 keeps the chute 1 time in 4, and odds 1 always
		// keeps it.
		if (Random.Range(0, odds) != 0) {
			Destroy(gameObject);
			return;
		}
		
		CreateCollider();

		// With height 7 this makes 3 pieces at y = -2, -4 and -6, with the top piece first.
		int count = height / 2;
		for (int i = 0; i < count; ++i) {
			Transform p;
			if (i > 0) {
				p = Instantiate(chutePiece);
			}
			else {
				p = Instantiate(chuteTopPiece);
			}
			p.parent = _transform;
			p.localPosition = new Vector3(0, -(i + 1) * 2, -7);
		}
	}
	
	public void CreateCollider()
	{
		// _transform is set only here, so target works only after CreateCollider has run.
		_transform = transform;
		var collider = gameObject.AddComponent<BoxCollider>();
		collider.center = new Vector3(0, -0.5f, 0.5f);
		collider.size = new Vector3(1, 1, 2);
	}
}
