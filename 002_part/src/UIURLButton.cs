using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIURLButton : MonoBehaviour, IPointerClickHandler {
  public string url;

  /// <summary>
  /// Logs the click only; the url field is not read here.
  /// </summary>
  public void OnPointerClick(PointerEventData e) {
    Debug.Log("yyxx: UIURLButton  OnPointerClick dsf232 ");
  }
}
