/*
 * Holds references to bribe, email and review prompts and has no logic of its own.
 */
using UnityEngine;

public class UIRatingPopup : MonoBehaviour
{
	public TweenVisibleBase bribePrompt;
	public TweenVisibleBase emailPrompt;
	public TweenVisibleBase reviewPrompt;

}
