using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A "+N" label in screen space. It floats over a targeted zombie or goal item, and on a kill or
/// pick-up flies to its goal's image, where it hands the points over and returns to the manager.
/// </summary>
public class UIPointDisplay : MonoBehaviour
{
	public Text text;
	public float showDuration = 0.4f;
	public float moveDuration = 0.5f;

	protected UIPointManager _manager;
	protected Transform _transform;

	protected bool _moving;
	protected float _timer;
	protected float _delay;
	protected Vector3 _start;
	protected Vector3 _target;
	protected int _points;
	protected int _multiplier;
	protected GameObject _splatter;
	protected System.Action<int, int> _onCollect;

	public void Initialize(UIPointManager m)
	{
		_manager = m;
		_transform = transform;
	}

	/// <summary>
	/// Shows the label at a screen position; called each frame while its owner is targeted.
	/// </summary>
	public void Display(int points, int multiplier, Color c, Vector3 screenPosition)
	{
		if (_moving)
			return;

		gameObject.SetActive(true);
		SetText(points, multiplier, c);
		_transform.position = screenPosition;
	}

	/// <summary>
	/// Shows the label where it is for showDuration, then flies it to the target.
	/// </summary>
	public void Show(int points, int multiplier, Color c, Vector3 target, GameObject splatter, System.Action<int, int> onCollect)
	{
		gameObject.SetActive(true);
		SetText(points, multiplier, c);
		StartMove(showDuration, target, points, multiplier, splatter, onCollect);
	}

	public void MoveToTarget(Vector3 target, int points, int multiplier, GameObject splatter, System.Action<int, int> onCollect)
	{
		gameObject.SetActive(true);
		if (text != null)
			text.text = "+" + (points * multiplier);
		StartMove(0f, target, points, multiplier, splatter, onCollect);
	}

	/// <summary>
	/// Takes the label away at once; a label already flying to its goal is left to land.
	/// </summary>
	public void Hide(System.Action callback)
	{
		if (!_moving)
			Release();

		if (callback != null)
			callback();
	}

	void Update()
	{
		if (!_moving)
			return;

		_timer += Time.deltaTime;
		if (_timer < _delay)
			return;

		float t = Mathf.Clamp((_timer - _delay) / moveDuration, 0f, 1f);
		// Eases in, so the label leaves slowly and lands fast.
		_transform.position = Vector3.Lerp(_start, _target, t * t);

		if (t >= 1f)
			Arrive();
	}

	protected void SetText(int points, int multiplier, Color c)
	{
		if (text == null)
			return;

		text.text = "+" + (points * multiplier);
		text.color = c;
	}

	protected void StartMove(float delay, Vector3 target, int points, int multiplier, GameObject splatter, System.Action<int, int> onCollect)
	{
		_moving = true;
		_timer = 0f;
		_delay = delay;
		_start = _transform.position;
		_target = target;
		_points = points;
		_multiplier = multiplier;
		_splatter = splatter;
		_onCollect = onCollect;

		if (moveDuration <= 0f && delay <= 0f)
			Arrive();
	}

	/// <summary>
	/// The goal counts the multiplied points and, as raw points, the unmultiplied ones.
	/// </summary>
	protected void Arrive()
	{
		_moving = false;
		_transform.position = _target;

		if (_splatter != null)
		{
			GameObject s = Instantiate(_splatter, _target, Quaternion.identity);
			s.transform.SetParent(_transform.parent, true);
			Destroy(s, 1f);
		}

		var callback = _onCollect;
		_onCollect = null;
		if (callback != null)
			callback(_points * _multiplier, _points);

		Release();
	}

	protected void Release()
	{
		gameObject.SetActive(false);
		if (_manager != null)
			_manager.ReleaseDisplay(this);
	}
}
