/*
 * Grants free store items either after a rewarded video or right after opening a social page. Both
 * routes end in GRInAppPurchase.GetFreebie, which records the grant through the shared purchase
 * path.
 */
using System;
using UnityEngine;

public class FreebieItem : StoreItem
{
	public const string facebookURL = @"https://facebook.example/examplestudio";
	public const string twitterURL = @"https://twitter.example/examplestudio";

	#region Public Properties
	public FreebieType type { get; protected set; }
	#endregion

	#region Object Properties
	/// <summary>
	/// Video freebies stay available whenever GRAds has a video ready, even after a grant. The
	/// other types are offered only until purchased.
	/// </summary>
	public override bool available
	{
		get 
		{
			if (type == FreebieType.VIDEO)
				return GRAds.videoAvailable;

			return !purchased;
		}
	}
	#endregion

	#region Constructor
	public FreebieItem(ObfuscatedFile f, FreebieItemSettings settings) : base(f, settings.id)
	{
		title = settings.title;
		description = settings.description;
		buyText = settings.buyText;
		amount = settings.amount;
		icon = settings.icon;
		type = settings.type;
	}
	#endregion

	#region Object Functions
	public override void Purchase()
	{
		if (type == FreebieType.VIDEO)
		{
			GRAds.ShowVideoAd(OnVideoWatched);

			return;
		}

		// Social types open their page and then fall through to the grant below. Any other
		// non-video type is granted directly.
		if (type == FreebieType.FACEBOOK)
		{
			Application.OpenURL(facebookURL);
		}
		else if (type == FreebieType.TWITTER)
		{
			Application.OpenURL(twitterURL);
		}

		GRInAppPurchase.GetFreebie(this);
	}
	#endregion

	#region Protected Functions
	protected void OnVideoWatched(bool success, bool loaded)
	{
		// A failed video passes null, which GetFreebie turns into a failed-purchase event. The
		// loaded flag is not read.
		GRInAppPurchase.GetFreebie(success ? this : null);

		return;
	}
	#endregion
}
