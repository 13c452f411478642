/*
 * Fetches a promo code by invoking a Lambda function asynchronously and passes the resulting
 * string to a callback, or an empty string on any service error.
 */
using System;
using System.Collections.Generic;
using Amazon;
using Amazon.Lambda;
using Amazon.Lambda.Model;
using Amazon.Runtime;
using MiniJSON;
using UnityEngine;

public class Lambda_DLPromoCodes : MonoBehaviour
{
	private static IAmazonLambda _lambdaClient;

	// static properties
	private static IAmazonLambda Client
	{
		get
		{
			// Created once on first use with the Cognito credentials and reused by later calls.
			if (Lambda_DLPromoCodes._lambdaClient == null) {
				Lambda_DLPromoCodes._lambdaClient = new AmazonLambdaClient(GRCognito.credentials, RegionEndpoint.USEast1);
			}
			return Lambda_DLPromoCodes._lambdaClient;
		}
	}

	public static void Invoke(DLPromoCode_CallBack callback)
	{
		Dictionary<string, string> obj = new Dictionary<string, string> {
			{"sz3", "dlcode"}
		};
		
		Client.InvokeAsync(new InvokeRequest {
			FunctionName = "DL_Promo_Code",
			Payload = Json.Serialize(obj)
		}, delegate(AmazonServiceResult<InvokeRequest, InvokeResponse> responseObject) {
			if (responseObject.Exception == null) 
			{
				var str = System.Text.Encoding.ASCII.GetString(responseObject.Response.Payload.ToArray());
				// A JSON string result comes back wrapped in quotes, so they are stripped: a
				// payload of "ABC" becomes ABC.
				if (!string.IsNullOrEmpty(str) && str.StartsWith("\"") && str.EndsWith("\"")) {
					str = str.Substring(1, str.Length-2);
				}
				callback(str);
			} else {
				Debug.Log(responseObject.Exception);
				callback(string.Empty);
			}
		}, null);
	}

}
