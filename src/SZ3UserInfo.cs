/*
 * Gives the friends list one read-only view of a player in three kinds. Default friends are backed
 * by a DefaultFriend asset. Facebook friends get their scores from the SZ3Dynamo.scores
 * dictionary. The local player reuses the Facebook type but reads its name, scores, level and
 * stars from local progress. Facebook entries cache highestLevel and stars in RefreshScores, which
 * runs on construction, on UpdateUser and when SZ3Friends receives new scores. The indexer instead
 * reads the dictionary live on each call. Ordered levels are keyed by their index, and levels with
 * a negative index by 10000 plus their levelId.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class SZ3UserInfo
{
	public abstract string id { get; }
	public abstract string firstName { get; }
	public abstract string lastName { get; }
	public abstract bool initialized { get; }
	public abstract Sprite image { get; }
	public abstract string fullName { get; }
	/// <summary>
	/// Returns this player's score for one level.
	/// </summary>
	public abstract float this[ LevelInfo l ] { get; }
	public abstract int highestLevel { get; }
	public abstract int stars { get; }
	
	/// <summary>
	/// The base version does nothing, since default friends have fixed values.
	/// </summary>
	public virtual void RefreshScores()
	{
		
	}
}

public class SZ3DefaultUserInfo : SZ3UserInfo
{
	protected DefaultFriend _friend;
	
	public SZ3DefaultUserInfo( DefaultFriend f )
	{
		_friend = f;
	}
	
	public override string id
	{
	    get { return _friend.id.ToString(); }
	}
	
	public override string firstName
	{
		get { return _friend.name; }
	}
	
	public override string lastName
	{
		get { return string.Empty; }
	}
	
	public override bool initialized
	{
		get { return true; }
	}
	
	public override Sprite image
	{
		get { return _friend.image; }
	}
	
	public override string fullName
	{
		get { return _friend.name; }
	}
	
	public override float this[ LevelInfo l ]
	{
	    get { return l.GetFriendScore( _friend ); }
	}
	
	public override int highestLevel
	{
		// Default friends report -1 for both level and stars, the same value Facebook entries use
		// when no scores exist.
		get { return -1; }
	}
	
	public override int stars
	{
		get { return -1; }
	}
}

public class SZ3FacebookUserInfo : SZ3UserInfo
{
	protected int _highestLevel;
	protected int _stars;
	protected SZ3FacebookUser _facebookUser;
	
	/// <summary>
	/// Used for the local player before login; the null checks in the accessors cover this unlinked
	/// state.
	/// </summary>
	public SZ3FacebookUserInfo()
	{
		_facebookUser = null;
	}
	
	public SZ3FacebookUserInfo( SZ3FacebookUser user )
	{
		_facebookUser = user;
		RefreshScores();
	}
	
	public override string id
	{
		get
		{
			if ( _facebookUser == null )
				return null;
			
	        return _facebookUser.id;
		}
	}
	
	public override string firstName
	{
		get
		{
			if ( _facebookUser == null )
				return null;
			
			return _facebookUser.firstName;
		}
	}
	
	public override string lastName
	{
		get
		{
			if ( _facebookUser == null )
				return null;
			
			return _facebookUser.lastName;
		}
	}
	
	public override bool initialized
	{
		get
		{
			if ( _facebookUser == null )
				return false;
			
			return _facebookUser.initialized;
		}
	}
	
	public override Sprite image
	{
		get
		{
			if ( _facebookUser == null )
				return null;
			
			return _facebookUser.image;	
		}
	}
	
	public override string fullName
	{
		get { return _facebookUser.fullName; }
	}
	
	public override float this[ LevelInfo l ]
	{
	    get 
		{
			if ( _facebookUser == null )
				return 0;
			
			if ( SZ3Dynamo.scores == null )
				return 0;
			
			if ( !SZ3Dynamo.scores.ContainsKey(id) )
	            return 0;
	        
			// Worked example: a level with index -1 and levelId 7 is looked up under key 10007,
			// while a level at index 3 uses key 3.
			int levelNo = l.index < 0 ? 10000 + l.levelId : l.index;
			if ( !SZ3Dynamo.scores[id].levelScores.ContainsKey( levelNo ) )
	            return 0;
	        
			return SZ3Dynamo.scores[id].levelScores[levelNo];
		}
	}
	
	public override int highestLevel
	{
		get { return _highestLevel; }
	}
	
	public override int stars
	{
		get { return _stars; }
	}
	
	public SZ3FacebookUser facebookUser
	{
		get { return _facebookUser; }
	}
	
	public void UpdateUser( SZ3FacebookUser user )
	{
		_facebookUser = user;
		RefreshScores();
	}
	
	public override void RefreshScores()
	{
		// No scores table, no id, no entry for this id, or an empty entry all mark the user as
		// having no level progress.
		if ( SZ3Dynamo.scores == null || id == null || !SZ3Dynamo.scores.ContainsKey(id) )
		{
			_highestLevel = -1;
	        return;
		}
		
		Dictionary<int, float> scores = SZ3Dynamo.scores[id].levelScores;
	    if ( scores.Count == 0 )
		{
			_highestLevel = -1;
	        return;
		}
		
		int highestLevel = -1;
		_stars = 0;
		
		// Ordered levels are keyed by array position j; a zero score counts as unplayed, and
		// highestLevel ends at the last index with a nonzero score.
		LevelInfo[] speedrunLevels = _TEMP_Progress.levelsDirectory.levels;
		for ( int j = 0; j < speedrunLevels.Length; j++ )
		{
			if ( !scores.ContainsKey(j) )
				continue;
			if ( scores[j] == 0 )
				continue;
			
			_stars += speedrunLevels[j].GetStars( scores[j] );
			highestLevel = j;
		}
		// The reported level is one past the highest scored index, capped at the last level: with
		// 10 levels and scores up to index 4 the result is 5, scores at index 9 give 9, and no
		// nonzero scores give 0.
		_highestLevel = Mathf.Min( highestLevel + 1, speedrunLevels.Length - 1 );
		
		// Single levels add stars but never change the highest level.
		LevelInfo[] singleLevels = _TEMP_Progress.levelsDirectory.singleLevels;
		for ( int k = 0; k < singleLevels.Length; k++ )
		{
			int levelNo = 10000 + singleLevels[k].levelId;
			if ( !scores.ContainsKey(levelNo) )
				continue;
			if ( scores[levelNo] == 0 )
				continue;
			
			_stars += singleLevels[k].GetStars( scores[levelNo] );
		}
	}
}

/// <summary>
/// The local player keeps the Facebook link only for id and image. Its name is the localized "ME"
/// text, and its scores, level and stars are read from local progress rather than from the cached
/// fields.
/// </summary>
public class SZ3LocalUserInfo : SZ3FacebookUserInfo
{
	public SZ3LocalUserInfo() : base()
	{
		
	}
	
	public SZ3LocalUserInfo( SZ3FacebookUser user ) : base( user )
	{
		
	}
	
	public override string firstName
	{
		get { return Language.Get("ME"); }
	}
	
	public override string lastName
	{
		get { return string.Empty; }
	}
	
	public override Sprite image
	{
		get
		{
			// Before login or after Logout, the local player shows the directory's default image.
			if ( _facebookUser == null )
				return _TEMP_Progress.levelsDirectory.defaultUserImage;
			else
				return base.image;
		}
	}
	
	public override string fullName
	{
		get { return Language.Get("ME"); }
	}
	
	public override float this[ LevelInfo l ]
	{
	    get { return l.score; }
	}
	
	public override int highestLevel
	{
		get { return _TEMP_Progress.progress.currentLevel; }
	}
	
	public override int stars
	{
		get { return _TEMP_Progress.levelsDirectory.stars; }
	}
	
	public void Logout()
	{
		// Clearing the link makes id null, so a later RefreshScores sets _highestLevel to -1.
		_facebookUser = null;
	}
}
