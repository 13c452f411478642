/*
 * Shows onSprite or offSprite on toggleImage, depending on the flag passed in.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISpriteSwap : MonoBehaviour {
  public Image toggleImage;
  public Sprite onSprite;
  public Sprite offSprite;

  public void SwapSprite(bool on) {
    toggleImage.sprite = on == false ? offSprite : onSprite;
  }
}
