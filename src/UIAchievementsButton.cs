/*
 * Opens the achievements screen through SZ3Achievements when the object receives an EventSystem
 * pointer click; Start only writes a log line.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIAchievementsButton : MonoBehaviour, IPointerClickHandler
{
    private void Start()
	{
		Debug.Log("eldario: UIAchievementsButton Start 322");
	}
	
    public virtual void OnPointerClick( PointerEventData eventData )
	{
		SZ3Achievements.ShowAchievements();
	}
}
