/*
 * One block cell that changes shape when damaged and can be rewound to how it was at the start of
 * a turn. It is set up by either Create overload: one for a DestructibleBlocks owner, and one for
 * a DestructibleBlockGrid that also records where the debris pieces start. Hit forwards damage to
 * whichever owner is set. SetOrientation swaps the mesh and collider and throws debris that
 * shrinks away over two seconds. StartTurn saves the shape and collection, and Rewind puts the
 * debris back and reapplies the saved shape. Rewind needs the grid overload, since only that
 * overload sets _transform and the start positions.
 */
using UnityEngine;
using System.Collections;

public class DestructibleBlock : MonoBehaviour
{
	public GameObject blockCollider;
	public Transform angledCollider;
	public MeshFilter meshFilter;
	public Transform[] brokenBlockPieces;
	public Transform[] brokenAngledPieces;
	public Transform[] angledChangePieces;
	
	public GridSpaceOrientation orientation {
		get;
		protected set;
	}
	
	protected Transform _transform;
	protected GridPoint _point;
	protected DestructibleBlocks _parent;
	protected DestructibleBlockGrid _grid;
	protected BlockCollection _collection;
	
	/// <summary>
	/// World positions recorded in Create, used by RewindPieces to put the debris back.
	/// </summary>
	protected Vector3[] _brokenBlockPiecesDefaultPositions;
	protected Vector3[] _brokenAngledPiecesDefaultPositions;
	protected Vector3[] _angledChangePiecesDefaultPositions;
	protected GridSpaceOrientation _previousOrientation;
	protected BlockCollection _previousBlockCollection;

	public void Create(DestructibleBlocks b, GridPoint p)
	{
		_parent = b;
		_point = p;
		_collection = _parent.collection;
		// The block takes its material from the owner's collection.
		GetComponent<Renderer>().sharedMaterial = b.collection.material;
	}
	
	public void Create(DestructibleBlockGrid g, GridPoint p)
	{
		_grid = g;
		_point = p;

		_transform = transform;
		_brokenBlockPiecesDefaultPositions = new Vector3[brokenBlockPieces.Length];
		for (int i = 0; i < brokenBlockPieces.Length; ++i)
		{
			_brokenBlockPiecesDefaultPositions[i] = brokenBlockPieces[i].position;
		}
		_brokenAngledPiecesDefaultPositions = new Vector3[brokenAngledPieces.Length];
		for (int i = 0; i < brokenAngledPieces.Length; ++i)
		{
			_brokenAngledPiecesDefaultPositions[i] = brokenAngledPieces[i].position;
		}
		_angledChangePiecesDefaultPositions = new Vector3[angledChangePieces.Length];
		for (int i = 0; i < angledChangePieces.Length; ++i)
		{
			_angledChangePiecesDefaultPositions[i] = angledChangePieces[i].position;
		}
	}
	
	public void SetOrientation(GridSpaceOrientation o, BlockCollection b)
	{
		// An unchanged shape returns early, even if b is a different collection.
		if (orientation == o) {
			return;
		}

		if (o == GridSpaceOrientation.None) {
			meshFilter.sharedMesh = null;
			blockCollider.SetActive(false);
			angledCollider.gameObject.SetActive(false);

			Transform[] pieces;
			// The debris matches the shape being left: angled pieces for an angled block, block
			// pieces otherwise. Each piece is unparented so it flies free with an impulse of 3 in
			// a random direction.
			if (GridOrientationUtils.CheckAngled(orientation)) {
				pieces = brokenAngledPieces;
			}
			else {
				pieces = brokenBlockPieces;
			}

			for (int i = 0; i < pieces.Length; ++i) {
				pieces[i].parent = null;
				pieces[i].gameObject.SetActive(true);
				pieces[i].GetComponent<Rigidbody>().AddForce(UnityEngine.Random.onUnitSphere * 3, ForceMode.Impulse);
			}
			StartCoroutine(RecyclePieces(pieces));

		}
		else {
			// The material is swapped only when the collection changes.
			if (_collection != b) {
				GetComponent<Renderer>().sharedMaterial = b.material;
				_collection = b;
			}
			// The mesh is the first block mesh the collection holds for this shape.
			meshFilter.sharedMesh = _collection[o].blocks[0];
			if (GridOrientationUtils.CheckAngled(o)) {
				blockCollider.SetActive(false);
				angledCollider.gameObject.SetActive(true);
				// The three variants of each corner share one collider turn about z: upper left is
				// unrotated, then upper right is -90, bottom right -180 and bottom left -270
				// degrees.
				switch (o)
				{
				case GridSpaceOrientation.Upper_Left_Angled:
				case GridSpaceOrientation.Upper_Left_Angled_Vertical:
				case GridSpaceOrientation.Upper_Left_Angled_Horizontal:
					angledCollider.localRotation = Quaternion.identity;
					break;
				case GridSpaceOrientation.Upper_Right_Angled:
				case GridSpaceOrientation.Upper_Right_Angled_Vertical:
				case GridSpaceOrientation.Upper_Right_Angled_Horizontal:
					angledCollider.localRotation = Quaternion.AngleAxis(-90f, Vector3.forward);
					break;
				case GridSpaceOrientation.Bottom_Left_Angled:
				case GridSpaceOrientation.Bottom_Left_Angled_Vertical:
				case GridSpaceOrientation.Bottom_Left_Angled_Horizontal:
					angledCollider.localRotation = Quaternion.AngleAxis(-270f, Vector3.forward);
					break;
				case GridSpaceOrientation.Bottom_Right_Angled:
				case GridSpaceOrientation.Bottom_Right_Angled_Vertical:
				case GridSpaceOrientation.Bottom_Right_Angled_Horizontal:
					angledCollider.localRotation = Quaternion.AngleAxis(-180f, Vector3.forward);
					break;
				}
				// Change pieces are thrown only when the block already had a shape, so going from
				// None, as when a destroyed block is rewound, throws none.
				if (orientation != GridSpaceOrientation.None) {
					for (int i = 0; i < angledChangePieces.Length; ++i) {
						angledChangePieces[i].parent = null;
						angledChangePieces[i].gameObject.SetActive(true);
						angledChangePieces[i].GetComponent<Rigidbody>().AddForce(UnityEngine.Random.onUnitSphere * 3, ForceMode.Impulse);
					}
					StartCoroutine(RecyclePieces(angledChangePieces));
				}
			} else {
				blockCollider.SetActive(true);
				angledCollider.gameObject.SetActive(false);
			}
		}
		// The new shape is recorded last, because the checks above need the old one.
		orientation = o;
	}

	public void StartTurn()
	{
		_previousOrientation = orientation;
		_previousBlockCollection = _collection;
	}
	
	public void Rewind()
	{
		// If the shape is unchanged since StartTurn, nothing is undone, not even a collection
		// change.
		if (_previousOrientation == orientation) {
			return;
		}

		// Stops any running shrink so it cannot keep resizing or hide the pieces after they are
		// reset.
		StopAllCoroutines();
		RewindPieces(brokenBlockPieces, _brokenBlockPiecesDefaultPositions);
		RewindPieces(brokenAngledPieces, _brokenAngledPiecesDefaultPositions);
		RewindPieces(angledChangePieces, _angledChangePiecesDefaultPositions);

		// Example: a block destroyed this turn goes from None back to its saved shape, through the
		// non-None branch of SetOrientation.
		SetOrientation(_previousOrientation, _previousBlockCollection);
	}

	public void Hit(Vector3 position, int amount)
	{
		// The hit point is converted to the block's local space.
		Vector3 localPosition = transform.InverseTransformPoint(position);
		SFXManager.PlaySound("concrete_crumble");

		// Every owner that is set receives the hit.
		if (_parent != null)
		{
			_parent.DestroyBlock(_point, localPosition, amount);
		}
		if (_grid != null)
		{
			_grid.DestroyBlock(_point, localPosition, amount);
		}
	}

	protected void RewindPieces(Transform[] pieces, Vector3[] positions)
	{
		for (int i = 0; i < pieces.Length; ++i) {
			// The position is set before reparenting so the piece keeps its start point; it is
			// hidden until the next break.
			pieces[i].position = positions[i];
			pieces[i].parent = _transform;
			pieces[i].localRotation = Quaternion.identity;
			pieces[i].localScale = Vector3.one;
			pieces[i].gameObject.SetActive(false);
		}
	}
	
	protected IEnumerator RecyclePieces(Transform[] pieces)
	{
		float finishTime = Time.time + 2.0f;
		while (Time.time < finishTime) {
			// Scale falls linearly from 1 to 0 over 2 s, so with 0.5 s left it is 0.25. yield
			// return 0 waits one frame.
			float scaling = (finishTime - Time.time) / 2.0f;
			for (int i = 0; i < pieces.Length; ++i) {
				pieces[i].localScale = new Vector3(scaling, scaling, scaling);
			}
			yield return 0;
		}
		for (int i = 0; i < pieces.Length; ++i) {
			pieces[i].gameObject.SetActive(false);
		}
	}
}
