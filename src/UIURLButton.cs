using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIURLButton : MonoBehaviour, IPointerClickHandler {
  public string url;

  /// <summary>
  /// Logs the click and opens url.
  /// </summary>
  public void OnPointerClick(PointerEventData e) {
    Debug.Log("yyxx: UIURLButton  OnPointerClick dsf232 ");
    Application.OpenURL(url);
  }
}
