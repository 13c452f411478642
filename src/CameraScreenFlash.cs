using UnityEngine;

/// <summary>
/// Flashes the screen white for a moment (muzzle flashes, explosions): a white quad just in front
/// of the camera that fades out over the flash's duration.
/// </summary>
public class CameraScreenFlash : MonoBehaviour
{
	public float maxAlpha = 0.6f;

	protected static CameraScreenFlash _instance;

	protected GameObject _flash;
	protected Material _material;
	protected float _duration;
	protected float _remaining;

	public static void Flash(float duration)
	{
		if (_instance == null)
			return;

		_instance.DoFlash(duration);
	}

	void Awake()
	{
		_instance = this;
	}

	void OnDestroy()
	{
		if (_instance == this)
			_instance = null;
	}

	void LateUpdate()
	{
		if (_flash == null || !_flash.activeSelf)
			return;

		_remaining -= Time.deltaTime;
		if (_remaining <= 0f)
		{
			_flash.SetActive(false);
			return;
		}

		_material.color = new Color(1f, 1f, 1f, maxAlpha * _remaining / _duration);
	}

	protected void DoFlash(float duration)
	{
		if (duration <= 0f)
			return;

		if (_flash == null)
			CreateFlash();

		_duration = duration;
		_remaining = duration;
		_material.color = new Color(1f, 1f, 1f, maxAlpha);
		_flash.SetActive(true);
	}

	protected void CreateFlash()
	{
		Camera cam = GetComponent<Camera>();
		Transform camTransform = cam.transform;

		_flash = new GameObject("_screenFlash");
		_flash.transform.SetParent(camTransform, false);

		// The quad's corners are the view's corners one unit in front of the camera.
		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[] {
			camTransform.InverseTransformPoint(cam.ViewportToWorldPoint(new Vector3(0f, 0f, 1f))),
			camTransform.InverseTransformPoint(cam.ViewportToWorldPoint(new Vector3(1f, 0f, 1f))),
			camTransform.InverseTransformPoint(cam.ViewportToWorldPoint(new Vector3(0f, 1f, 1f))),
			camTransform.InverseTransformPoint(cam.ViewportToWorldPoint(new Vector3(1f, 1f, 1f)))
		};
		mesh.triangles = new int[] { 0, 2, 1, 1, 2, 3 };
		mesh.RecalculateBounds();

		_material = new Material(Shader.Find("Sprites/Default"));
		_flash.AddComponent<MeshFilter>().sharedMesh = mesh;
		_flash.AddComponent<MeshRenderer>().sharedMaterial = _material;
		_flash.SetActive(false);
	}
}
