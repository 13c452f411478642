#if UNITY_IOS || UNITY_ANDROID


using UnityEngine;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.DocumentModel;


[DynamoDBTable("SZ3Friends")]
public class SZ3PlayerScores
{
	public const int singleLevelPrefix = 10000;
	protected const int useLevelIndexKey = 1000000;
	public bool usesLevelIndices { get { return levelScores.ContainsKey(useLevelIndexKey); } }
	
	[DynamoDBHashKey]
    public string id { get; protected set; }
	
	[DynamoDBProperty]
    public float version { get; protected set; }
	
	[DynamoDBProperty(typeof(DictionaryTypeConverter))]
    public Dictionary<int, float> levelScores { get; protected set; }
	public virtual float this[LevelInfo l]
	{
		get 
		{ 
			if (l.levelId < 0) return 0;
			
			int ind = l.index < 0 ? singleLevelPrefix + l.levelId : l.index;
			if (!levelScores.ContainsKey(ind)) return 0;
			return levelScores[ind]; 
		}
	}
	
	public virtual void Convert(LevelInfo[] levels, LevelInfo[] singleLevels)
	{
		if (usesLevelIndices) return;
		
		var d = new Dictionary<int, float>(levelScores);
		levelScores.Clear();
		
		levelScores.Add(useLevelIndexKey, 0);
		
		for (int i = 0; i < levels.Length; i++)
		{
			if (levels[i].levelId < 0) continue;
			
			if (d.ContainsKey(levels[i].levelId))
				levelScores.Add(i, d[levels[i].levelId]);
		}
		for (int i = 0; i < singleLevels.Length; i++)
		{
			if (singleLevels[i].levelId < 0) continue;
			
			if (d.ContainsKey(singleLevels[i].levelId))
				levelScores.Add(singleLevelPrefix + singleLevels[i].levelId, d[singleLevels[i].levelId]);
		}
	}
}


public class DictionaryTypeConverter : IPropertyConverter 
{
	public DynamoDBEntry ToEntry(object value)
    {
        Dictionary<int, float> d = value as Dictionary<int, float>;

        if (d == null)
            return null;

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
		foreach (var kvp in d)
		{
			sb.Append(kvp.Key);
			sb.Append(':');
			sb.Append(kvp.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
			sb.Append(',');
		}
		if (sb.Length > 0)
			sb.Remove(sb.Length-1, 1);
		
		DynamoDBEntry entry = new Primitive { Value = sb.ToString() };
		return entry;
    }

    public object FromEntry(DynamoDBEntry entry)
    {
        Primitive primitive = entry as Primitive;
        if (primitive == null)
            return null;

        string s = primitive.Value as string;
        if (string.IsNullOrEmpty(s))
            return null;

		string[] strs = s.Split(',');
        Dictionary<int, float> d = new Dictionary<int, float>(strs.Length);

		for (int i = 0; i < strs.Length; i++)
		{
			var sp = strs[i].Split(':');
			if (sp.Length != 2)
				continue;
			
			d.Add(int.Parse(sp[0]), float.Parse(sp[1], System.Globalization.CultureInfo.InvariantCulture));
		}

        return d;
    }
}


public class SZ3Dynamo
{
	// Events
	public static event System.Action onUserRefreshed;
	public static event System.Action onFriendsRefreshed;
	public static event System.Action onDataSubmit;
	public static event System.Action onDataSubmitFailed;
	
	
	// Properties
	public static Dictionary<string, SZ3PlayerScores> scores;
	
	
	// Members
	protected static AmazonDynamoDBClient _client;
	protected static DynamoDBContext _context; 
	
	
	// API - Initialize
    public static void Initialize()
	{
		_client = new AmazonDynamoDBClient(GRCognito.credentials, Amazon.RegionEndpoint.USEast1);
		_context = new DynamoDBContext(_client);
		
		scores = new Dictionary<string, SZ3PlayerScores>(10);
		GRCognito.onRefreshCreds += RefreshFriendsData;
		SZ3Facebook.onFriendsRefreshed += RefreshFriendsData;
	}
	
	
	// API - RefreshFacebookFriendsData
	public static void RefreshFriendsData()
	{
		if (!GRFacebook.loggedIn) return;
		if (!GRCognito.available) return;
		if (SZ3Facebook.facebookFriends.Count == 0) return;
		
		scores.Clear();
		scores.Add(GRFacebook.userId, (SZ3PlayerScores)_TEMP_Progress.levelsDirectory.scores);
		
		_context.LoadAsync<SZ3PlayerScores>(GRFacebook.userId, (result) =>
		{	OnLoadFacebookUser(result, -1);	});
	}
	
	
	// API - SubmitPlayerData
	public static void SubmitPlayerData()
	{
		if (!GRFacebook.loggedIn) return;
		if (!GRCognito.available) return;
		
		_TEMP_Progress.levelsDirectory.scores.SetId(GRFacebook.userId);
		_context.SaveAsync((SZ3PlayerScores)_TEMP_Progress.levelsDirectory.scores, (response) => 
		{
			if (response.Exception != null)
			{
				Debug.Log("Couldn't submit level scores: " + response.Exception);
				if (onDataSubmitFailed != null)
					onDataSubmitFailed();
				return;
			}
			
			if (onDataSubmit != null)
				onDataSubmit();
		});
	}
	
	
	// Protected
	protected static void OnLoadFacebookUser(AmazonDynamoDBResult<SZ3PlayerScores> result, int ind)
	{
		if (result.Exception != null)
		{
			Debug.Log("Couldn't get friends data: " + result.Exception);
			return;
		}
		
		if (result.Result != null)
		{
			if (!result.Result.usesLevelIndices)
				result.Result.Convert(_TEMP_Progress.levelsDirectory.levels, _TEMP_Progress.levelsDirectory.singleLevels);
			
			if (result.Result.id == GRFacebook.userId)
			{
				_TEMP_Progress.levelsDirectory.scores.Merge(result.Result);
				if (onUserRefreshed != null)
					onUserRefreshed();
			}
			else
				scores.Add(result.Result.id, result.Result);
		}
		else if (ind < 0)
		{
			SubmitPlayerData();
		}
		
		ind += 1;
		if (ind < SZ3Facebook.facebookFriends.Count && ind < 10)
		{
			_context.LoadAsync<SZ3PlayerScores>(SZ3Facebook.facebookFriends[ind].id, (newResult) =>
			{	OnLoadFacebookUser(newResult, ind);	});
		}
		else
		{
			if (onFriendsRefreshed != null)
				onFriendsRefreshed();
		}
	}
}
#endif
