using UnityEngine;
using System;

//action that occurs when the tutorial arises

public enum TutorialAction {
	DO_NOTHING,
	GIVE_POWERUP,
	DISABLE_AIMING,
	DISABLE_FIRING,
	DISABLE_HUD
}

//action that continues the tutorial, if any

public enum TutorialContinueCondition {
	HOLD,
	RELEASE,
	EQUIP_POWERUP
}

[Serializable]
public class TutorialItem {
	/**
	 * instructions for the tutorial
	 **/
	
	public string instructions;
	
	/**
	 * action that this item does
	 **/
	
	public TutorialAction[] actions;
	
	/*
	 * requirements that continue to the next item
	 */
	
	public TutorialContinueCondition[] continueConditions;
	
	/**
	 * for the HOLD condition, how long has the user held for?
	 **/
	
	protected float _holdTime;
	
	/**
	 * start this item
	 **/
	
	public void Begin(LevelManager manager) {
		//show the instructions
		
		manager.hud.tutorialText.Show(this.instructions);
		
		// Hold time restarts with each item, so a hold from an earlier step does not carry over.
		this._holdTime = 0f;
				
		//invoke actions
		
		for (int i = 0; i < this.actions.Length; i++) {
			switch (this.actions[i]) {
			case TutorialAction.DISABLE_AIMING:
				// Each disable here is undone by the matching case in End. Two items in a row that
				// use the same action still leave it enabled between them.
				manager.character.allowAiming = false;
				break;
			case TutorialAction.DISABLE_FIRING:
				manager.character.allowFiring = false;
				break;
			case TutorialAction.DISABLE_HUD:
				manager.eventSystem.enabled = false;
				break;
			case TutorialAction.GIVE_POWERUP:
				// GIVE_POWERUP has no effect in either Begin or End.
				break;
			}
		}
	}
	
	/**
	 * end this item
	 **/
	
	public void End(LevelManager manager) {
		//hide the instructions
		
		manager.hud.tutorialText.Hide();
		
		//return a tutorial action
		
		for (int i = 0; i < this.actions.Length; i++) {
			switch (this.actions[i]) {
			case TutorialAction.DISABLE_AIMING:
				manager.character.allowAiming = true;
				break;
			case TutorialAction.DISABLE_FIRING:
				manager.character.allowFiring = true;
				break;
			case TutorialAction.DISABLE_HUD:
				manager.eventSystem.enabled = true;
				break;
			case TutorialAction.GIVE_POWERUP:
				break;
			}
		}
	}
	
	/**
	 * is the tutorial complete?
	 **/
	
	public bool Update(LevelManager manager) {
		if (InputManager.inputs[0].inputPhase == InputPhase.BEGAN) {
			// A new touch restarts the hold timer.
			this._holdTime = 0f;
		}
		if (InputManager.inputs[0].inputPhase == InputPhase.HELD) {
			this._holdTime += Time.deltaTime;
		}

		//evaluate continue conditions

		bool next = true;
		for (int i = 0; i < this.continueConditions.Length; i++) {
			switch (this.continueConditions[i]) {
			case TutorialContinueCondition.HOLD:
				// HOLD needs more than one second of held input since the last touch began.
				next = next & this._holdTime > 1f;
				break;
			case TutorialContinueCondition.RELEASE:
				next = next & InputManager.inputs[0].inputPhase == InputPhase.ENDED;
				break;
			case TutorialContinueCondition.EQUIP_POWERUP:
				next = next & manager.selectedPowerup != null;
				break;
			default:
				break;
			}
		}
		
		return next;
	}
}

//a queue of tutorial settings to do.
//these are specific to the level you are in.

public class TutorialQueue : ScriptableObject {
	
	/**
	 * path that the tutorials are contained within
	 **/
	
	public const string tutorialsPath = "Tutorials/";
	
	/**
	 * list of tutorial items to go through
	 **/
	
	public TutorialItem[] items;
	
	/**
	 * load a powerup tutorial queue given a tutorial name
	 **/
	
	public static TutorialQueue Load(string name) {
		if (string.IsNullOrEmpty(name)) {
			return null;
		}
		
		//load it from a resource folder.
		
		return Resources.Load(TutorialQueue.tutorialsPath + name) as TutorialQueue;
	}
	
	public ActiveTutorial GetActiveTutorial(LevelManager m) {
		// The items array is shared with the asset rather than copied, so hold time written during
		// play lands on the asset's items.
		return new ActiveTutorial(m, this.items);
	}
}
