using UnityEngine;

public abstract class CharacterAnimation : MonoBehaviour {

	public Animator animator;
	
	/// <summary>
	/// True once the look weight has nearly reached full; Character only lights the laser then.
	/// </summary>
	public abstract bool looking {get;}
	
	public string[] celebrations;

	public string[] levelWinCelebrations;
	
	/// <summary>
	/// Aim arm in specified direction
	/// </summary>
	public abstract float Aim(Vector3 firePos, Vector3 dir, Vector3 reticlePos);
	
	public void StartLevel() {
		animator.Play("Start Level");
	}
	
	public void EnableAnimation() {
		animator.enabled = true;
	}
	
	public void DisableAnimation() {
		animator.enabled = false;
	}
	
	/// <summary>
	/// Have the player throw their arm up in celebration.
	/// </summary>
	public void Celebrate() {
		// An empty list plays nothing, so no celebration is required.
		if (celebrations.Length == 0) {
			return;
		}
		animator.Play (celebrations[Random.Range (0, celebrations.Length)]);
	}
	public void WinLevel() {
		if (levelWinCelebrations.Length == 0) {
			return;
		}
		animator.Play(levelWinCelebrations[Random.Range (0, levelWinCelebrations.Length)]);
	}
	
	public abstract void Relax();
	
	/// <summary>
	/// Fire return delay
	/// </summary>
	public abstract float Fire(Vector3 dir);
	
	/// <summary>
	/// Transition to idle animation
	/// </summary>
	public abstract void Idle();

}
