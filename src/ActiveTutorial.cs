/*
 * Runs tutorial items in order: the constructor begins the first item, and Update ends each
 * finished item before beginning the next one.
 */
using UnityEngine;

public class ActiveTutorial {
	public TutorialItem[] items;
	public LevelManager manager;
	
	protected int _currentItem;
	
	public ActiveTutorial(LevelManager m, TutorialItem[] i) {
		this.manager = m;
		this.items = i;
		
		this._currentItem = 0;
		
		//initialize the tutorial items.
		//this may pause the game, or change input settings.
		
		if (this.items.Length > 0) {
			this.items[0].Begin(this.manager);
		}
	}
	
	/// <summary>
	/// Returns true when the list is empty or the last item has ended, and false while any item
	/// remains.
	/// </summary>
	public bool Update() {
		if (this.items.Length == 0) {
			return true;
		}
		
		bool next = this.items[this._currentItem].Update(this.manager);
		if (!next) {
			return false;
		}
		
		this.items[this._currentItem].End(this.manager);
		
		//next item
		
		this._currentItem++;
		if (this._currentItem >= this.items.Length) {
			return true;
		}
		else {
			this.items[this._currentItem].Begin(this.manager);
		}
		return false;
	}
}
