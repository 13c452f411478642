/*
 * Draws a sheen-and-pulse highlight on a UI image. Awake gives the image its own copy of the
 * material and finds the nearest ancestor Canvas. While the image is highlighted, Update samples
 * two looping curves against unscaled real time, slides a sheen matrix across the image and scales
 * the image. Without a Canvas ancestor, Update does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIImageHighlight : MonoBehaviour {
	public Image image;

	public bool highlighted;

	public AnimationCurve sheenAnimation;
	public AnimationCurve pulseAnimation;

	protected bool _ignoreHighlight = false;

	protected Transform _canvasTransform;

	protected Material _imageMaterial;

	protected RectTransform _transform;

	protected virtual void Awake () {
		// A private copy, so setting _VertexTransform affects only this image; OnDestroy destroys
		// it.
		_imageMaterial = Instantiate(image.material);

		image.material = _imageMaterial;

		_transform = image.GetComponent<RectTransform>();

		if (!_transform) {
			return;
		}

		for (Transform ancestor = _transform.parent; ancestor != null; ancestor = ancestor.parent) {
			if (ancestor.GetComponent<Canvas>()) {
				_canvasTransform = ancestor;
				break;
			}
		}

		if (_canvasTransform == null) {
			Debug.LogWarning("No canvas parent for button: " + gameObject.name);
		}

		sheenAnimation.preWrapMode = WrapMode.Loop;
		sheenAnimation.postWrapMode = WrapMode.Loop;
		
		pulseAnimation.preWrapMode = WrapMode.Loop;
		pulseAnimation.postWrapMode = WrapMode.Loop;
	}

	void OnDestroy () {
		Destroy(_imageMaterial);
	}

	protected virtual void Update () {
		if (!_canvasTransform) {
			return;
		}

		float sheenValue, pulseValue;
		if (highlighted && !_ignoreHighlight) {
			sheenValue = sheenAnimation.Evaluate(Time.realtimeSinceStartup);
			pulseValue = pulseAnimation.Evaluate(Time.realtimeSinceStartup);
		}
		else {
			sheenValue = 0.0f;
			pulseValue = 1.0f;
		}

		// The sheen is a square whose side is the scaled rect height, so the pulse scale set below
		// also changes the sheen size on the next frame.
		float sheenSize = _transform.rect.size.y * _transform.localScale.y;

		Vector3 canvasLocalPosition = _canvasTransform.InverseTransformPoint(_transform.position);

		// x runs from rect.min.x minus the sheen size when the curve gives 0 to rect.min.x plus
		// the rect width when it gives 1, so the sheen crosses the whole image.
		Vector3 position = new Vector3(
			canvasLocalPosition.x + (_transform.rect.min.x - sheenSize) + (_transform.rect.size.x + sheenSize) * sheenValue,
			canvasLocalPosition.y + _transform.rect.min.y * _transform.localScale.y,
			0.0f
		);

		Matrix4x4 vertexTransform = Matrix4x4.TRS(position, _transform.rotation, new Vector3(sheenSize, sheenSize, 1.0f));

		// The inverse maps canvas-local points into the sheen square's unit space.
		_imageMaterial.SetMatrix("_VertexTransform", vertexTransform.inverse);

		// localScale is overwritten every frame; when not highlighted the pulse value is 1, which
		// restores normal size.
		_transform.localScale = new Vector3(pulseValue, pulseValue, pulseValue);
	}
}
