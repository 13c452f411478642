using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills an image toward its current value; a whole bar takes the given number of seconds.
/// </summary>
public class UIProgressBar
{
	public float currentValue;
	public float fillValue { get; protected set; }
	public bool full { get { return fillValue >= 1f; } }

	protected Image _image;
	protected float _fillTime;

	public UIProgressBar(Image image, float fillTime)
	{
		_image = image;
		_fillTime = fillTime;
	}

	public void Update()
	{
		fillValue = Mathf.MoveTowards(fillValue, currentValue, Time.deltaTime / _fillTime);
		_image.fillAmount = fillValue;
	}
}
