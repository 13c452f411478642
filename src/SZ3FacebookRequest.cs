#if UNITY_IOS || UNITY_ANDROID


using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;


public class SZ3FacebookRequest
{
	// Events
	public event System.Action onRefresh;
	
	
	// Properties
	public string id { get; protected set; }
	public string message { get; protected set; }
	public string senderId { get; protected set; }
	public string senderName { get; protected set; }
	public SZ3RequestType requestType { get; protected set; }
	
	public SZ3FacebookUser sender { get; protected set; }
	
	
	// Constructor
	public SZ3FacebookRequest(Dictionary<string, object> data)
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
	
	
	// API - Accept
	public void Accept()
	{
		SZ3Facebook.AcceptRequest(this);
	}
	
	
	// API - Delete
	public void Delete()
	{
		SZ3Facebook.DeleteRequest(this);
	}
	
	
	// API - ToString
	public override string ToString()
	{
		return string.Format("[SZ3FacebookRequest: id={0}, message={1}, senderId={2}, senderName={3}, requestType={4}]", id, message, senderId, senderName, requestType);
	}
	
	
	// Protected
	protected void RefreshValues(Dictionary<string, object> data)
	{
		object o;
		if (data.TryGetValue("from", out o))
		{
			var d = o as Dictionary<string, object>;
			if (d.TryGetValue("id", out o))
				senderId = o as string;
			if (d.TryGetValue("name", out o))
				senderName = o as string;
		}
		if (data.TryGetValue("message", out o))
			message = o as string;
		
		if (data.TryGetValue("id", out o))
			id = o as string;
		
		if (data.TryGetValue("data", out o))
			requestType = (SZ3RequestType)int.Parse(o as string);
		else
			requestType = SZ3RequestType.NONE;
		
		if (sender == null && !string.IsNullOrEmpty(senderId))
		{
			sender = SZ3Facebook.FindUser(senderId);
			if (sender == null)
			{
				sender = new SZ3FacebookUser(senderId);
				SZ3Facebook.RefreshUser(sender);
			}
		}
	}
}
#endif
