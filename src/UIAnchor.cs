/*
 * Moves the object once, in Awake, to an edge or corner of the assigned camera's view while
 * keeping its z. ExecuteInEditMode also runs this when the object loads in the editor.
 * AnchoredCorner maps the anchor to a viewport point and converts it to world space. For single
 * edges it keeps the object's current coordinate along that edge. With no camera assigned the
 * object does not move.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIAnchor : MonoBehaviour
{
	public Camera cam;
	public UIAnchorPoint anchor;
	
	private void Awake()
	{
		if ( !cam )
			return;
		
		// The cast to Vector2 drops the world z, so it is taken back from the transform on the
		// next line.
		Vector3 corner = (Vector3)AnchoredCorner();
		corner.z = transform.position.z;
		
		transform.position = corner;
	}
	
	protected Vector2 AnchoredCorner()
	{
        Vector3 old = transform.position;
		Vector2 anchoredCorner;
		switch (anchor)
		{
			// For TOP and BOTTOM only y moves to the edge; the viewport x is replaced by the
			// current x.
			case UIAnchorPoint.TOP:
				anchoredCorner = cam.ViewportToWorldPoint( new Vector2( 0.0f, 1.0f ) );
	        	anchoredCorner.x = old.x;
				break;
			
			case UIAnchorPoint.BOTTOM:
				anchoredCorner = cam.ViewportToWorldPoint( new Vector2( 0.0f, 0.0f ) );
	        	anchoredCorner.x = old.x;
				break;
			
			// For LEFT and RIGHT only x moves to the edge; the current y is kept.
			case UIAnchorPoint.LEFT:
				anchoredCorner = cam.ViewportToWorldPoint( new Vector2( 0.0f, 0.0f ) );
				anchoredCorner.y = old.y;
				break;
			
			case UIAnchorPoint.RIGHT:
				anchoredCorner = cam.ViewportToWorldPoint( new Vector2( 1.0f, 0.0f ) );
				anchoredCorner.y = old.y;
				break;
			
			case UIAnchorPoint.TOPLEFT:
				anchoredCorner = cam.ViewportToWorldPoint( new Vector2( 0.0f, 1.0f ) );
				break;
			
			case UIAnchorPoint.TOPRIGHT:
				anchoredCorner = cam.ViewportToWorldPoint( new Vector2( 1.0f, 1.0f ) );
				break;
			
			case UIAnchorPoint.BOTTOMLEFT:
				anchoredCorner = cam.ViewportToWorldPoint( new Vector2( 0.0f, 0.0f ) );
				break;
			
			case UIAnchorPoint.BOTTOMRIGHT:
				anchoredCorner = cam.ViewportToWorldPoint( new Vector2( 1.0f, 0.0f ) );
				break;
			
			default:
				// An unlisted anchor returns the current position, so the object stays where it
				// is.
				anchoredCorner = old;
				break;
		}
		
		return anchoredCorner;
	}
}
