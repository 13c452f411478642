/*
 * Collects legacy Animation components through AddAnimation. CleanupAnimations stops each one,
 * removes the clips it holds and then forgets the list. AddAnimation creates the list lazily, so
 * CleanupAnimations relies on at least one earlier AddAnimation call.
 */
using UnityEngine;
using System.Collections.Generic;

public class _TEMP_IL2CPPAnimationFix
{
	protected static List<Animation> _animations;
	
	public static void CleanupAnimations()
	{
		foreach ( var a in _animations )
		{
			a.Stop();
			// Clips are copied out first because removing them while enumerating the component's
			// states would change the collection being enumerated.
			List<AnimationClip> clips = new List<AnimationClip>( 100 );
			foreach( AnimationState state in a )
				clips.Add( state.clip );
			
			foreach ( var c in clips )
			{
				// Clips whose name no longer resolves on the component are skipped.
				if ( a.GetClip( c.name ) == null )
				    continue;
				
				a.RemoveClip( c );
			}
		}
		
		_animations = null;
	}
	
	public static void AddAnimation( Animation a )
	{
		if ( _animations == null )
			_animations = new List<Animation>( 1000 );
		_animations.Add( a );
	}
}
