/*
 * Streams images for a scroll view: each child UISwapImage is loaded once GetDistance from this
 * rect's x position falls below imageLoadDistance and unloaded once it rises above
 * imageUnloadDistance. Setting imageDirectory to a new value unloads all images and instantly
 * loads the nearby ones; nothing loads while the directory is null or empty.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class UIScrollImageSwap : MonoBehaviour
{
	public float imageLoadDistance;
	public float imageUnloadDistance;

	protected string _imageDirectory;
	protected ScrollRect _scrollRect;
	protected UISwapImage[] _swapImages;
	protected RectTransform _transform;

	public string imageDirectory
	{
		get
		{
			return _imageDirectory;
		}
		set
		{
			if(_imageDirectory == value)
				return;
			_imageDirectory = value;

			ForceReload();
		}
	}

	// ============================================
	// MONOBEHAVIOUR
	// ============================================

	protected void Awake()
	{
		_transform = GetComponent<RectTransform>();
		_scrollRect = GetComponent<ScrollRect>();
		_swapImages = transform.GetComponentsInChildren<UISwapImage>();
	}

	protected void LateUpdate()
	{
		if(string.IsNullOrEmpty(_imageDirectory))
			return;

		// Unloads run before loads. With imageUnloadDistance above imageLoadDistance there is a
		// band where an image keeps its state, so one near the edge does not switch every frame;
		// e.g. load 500, unload 800, an image at 650 stays as it is.
		for(int i = 0; i < _swapImages.Length; i++)
		{
			if(!_swapImages[i].spriteLoaded)
				continue;
			if(_swapImages[i].GetDistance(_transform.position.x) > imageUnloadDistance)
				_swapImages[i].UnloadImage();
		}
		for(int i = 0; i < _swapImages.Length; i++)
		{
			if(_swapImages[i].spriteLoaded)
				continue;
			if(_swapImages[i].GetDistance(_transform.position.x) < imageLoadDistance)
				_swapImages[i].LoadImage(_imageDirectory);
		}
	}


	// ============================================
	// METHODS
	// ============================================

	public void ForceReload()
	{
		// Returns if called before Awake has filled the array, which the imageDirectory setter can
		// do.
		if(_swapImages == null)
			return;
		for(int i = 0; i < _swapImages.Length; i++)
			_swapImages[i].UnloadImage();

		LoadStartingImages();
	}

	public void LoadStartingImages()
	{
		if(string.IsNullOrEmpty(_imageDirectory))
			return;
		for(int i = 0; i < _swapImages.Length; i++)
		{
			if(_swapImages[i].GetDistance(_transform.position.x) < imageLoadDistance)
				_swapImages[i].LoadImageInstant(_imageDirectory);
		}
	}
}
