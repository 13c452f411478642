#if UNITY_IOS || UNITY_ANDROID


using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;


public class SZ3FacebookUser
{
	// Events
	public event System.Action onRefresh;
	
	
	// Properties
	public string id { get; protected set; }
	public string firstName { get; protected set; }
	public string lastName { get; protected set; }
	public string image_url { get; protected set; }
	public bool initialized { get; protected set; }
	public Sprite image { get; protected set; }
	public string fullName { get { return firstName + " " + lastName; } }
	
	
	// Constructor
	public SZ3FacebookUser()
	{
		initialized = false;
	}
	public SZ3FacebookUser(string i)
	{
		id = i;
		initialized = false;
	}
	public SZ3FacebookUser(Dictionary<string, object> data)
	{
		RefreshValues(data);
	}
	
	
	// API - Refresh
	public void Refresh(Dictionary<string, object> data)
	{
		RefreshValues(data);
		
		if (onRefresh != null)
			onRefresh();
	}
	
	
	// API - ToString
	public override string ToString()
	{
		return string.Format("[SZ3FacebookUser: id={0}, firstName={1}, lastName={2}, image={3}, initialized={4}]", id, firstName, lastName, image_url, initialized);
	}
	
	
	// Protected
	protected void RefreshValues(Dictionary<string, object> data)
	{
		initialized = true;
		
		object o;
		if (data.TryGetValue("id", out o))
			id = o as string;
		if (data.TryGetValue("first_name", out o))
			firstName = o as string;
		if (data.TryGetValue("last_name", out o))
			lastName = o as string;
		
		if (data.TryGetValue("picture", out o))
		{
			var d = o as Dictionary<string, object>;
			if (d == null) return;
			
			if (!d.TryGetValue("data", out o)) return;
			
			var d2 = o as Dictionary<string, object>;
			if (d2 == null) return;
			
			if (d2.TryGetValue("url", out o))
			{
				image_url = o as string;
				
				if (image == null)
					image = SZ3Facebook.imageManager.AddImage(id, image_url, 50, 50);
			}
		}
	}
}
#endif
