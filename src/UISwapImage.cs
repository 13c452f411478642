/*
 * Loads the sprite of its Image from Resources at directory plus spritePath, either at once or
 * asynchronously, and unloads it again. spriteLoaded marks the requested state, not arrival. It
 * goes true as soon as a load starts and false on unload, and the load coroutine checks it on
 * finish to drop a sprite no longer wanted.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UnityEngine.UI.Image))]
public class UISwapImage : MonoBehaviour {
  public string spritePath;

  protected RectTransform _transform;
  protected UnityEngine.UI.Image _image;
  
  protected ResourceRequest _spriteLoadRequest;

  public bool spriteLoaded { get; protected set; }

  protected void Awake() {
    _transform = GetComponent<RectTransform>();
    _image = GetComponent<UnityEngine.UI.Image>();
  }

  public void LoadImageInstant(string directory) {
    _image.sprite = Resources.Load<Sprite>(directory + spritePath);
    spriteLoaded = true;
  }

  public void LoadImage(string directory) {
    // A pending request or a sprite already marked loaded blocks a second load.
    if (spriteLoaded || _spriteLoadRequest != null) {
      return;
    }

    _spriteLoadRequest = Resources.LoadAsync<Sprite>(directory + spritePath);
    spriteLoaded = true;
    StartCoroutine(WaitForImageLoad());
  }

  public void UnloadImage() {
    // Nothing to do when there is neither a sprite nor a pending request, or when nothing is
    // marked loaded.
    if ((_image.sprite == null && _spriteLoadRequest == null) || spriteLoaded == false) {
      return;
    }
    spriteLoaded = false;

    // A pending load is left to finish, and WaitForImageLoad then sees spriteLoaded false and
    // releases the asset.
    if (_spriteLoadRequest != null) {
      return;
    }
    
    Sprite s = _image.sprite;
    _image.sprite = null;
    Resources.UnloadAsset(s);
  }

  public float GetDistance(float xPosition) {
    return Mathf.Abs(_transform.position.x - xPosition);
  }

  protected IEnumerator WaitForImageLoad() {
    while (_spriteLoadRequest.isDone == false) {
      yield return null;
    }

    // The request is cleared before the check so that a new load can start afterwards.
    Object sprite = _spriteLoadRequest.asset;
    _spriteLoadRequest = null;
    if (spriteLoaded == false) {
      // Was unloaded during load.  Free it up immediately.
      Resources.UnloadAsset(sprite);
      yield break;
    }

    _image.sprite = sprite as Sprite;
  }

  // Debug
  protected void OnDrawGizmos() {
    Gizmos.DrawSphere(transform.position, 20f);
  }
}
