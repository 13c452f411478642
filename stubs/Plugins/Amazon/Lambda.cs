// Stand-in for AWS Lambda (Amazon.Lambda, Amazon.Lambda.Model): a function answers through a handler registered by name; an unknown one fails.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Amazon.Lambda.Model;
using Amazon.Runtime;
using UnityEngine;

namespace Amazon.Lambda
{
	public interface IAmazonLambda
	{
		void InvokeAsync(InvokeRequest request, AmazonServiceCallback<InvokeRequest, InvokeResponse> callback, AsyncOptions options = null);
	}

	public abstract class AmazonLambdaRequest : AmazonWebServiceRequest
	{
	}

	public class AmazonLambdaClient : AmazonUnityServiceClient, IAmazonLambda
	{
		static readonly Dictionary<string, Func<string, string>> _handlers = new Dictionary<string, Func<string, string>>();

		// Host/test call: the function of this name answers with handler(payload); null removes it.
		public static void RegisterHandler(string functionName, Func<string, string> handler)
		{
			if (handler == null)
				_handlers.Remove(functionName);
			else
				_handlers[functionName] = handler;
		}

		public AmazonLambdaClient(AWSCredentials credentials, RegionEndpoint region) : base(credentials, region)
		{
		}

		public void InvokeAsync(InvokeRequest request, AmazonServiceCallback<InvokeRequest, InvokeResponse> callback, AsyncOptions options = null)
		{
			InvokeResponse response = null;
			Exception error = null;
			try
			{
				Func<string, string> handler;
				if (request.FunctionName == null || !_handlers.TryGetValue(request.FunctionName, out handler))
					throw new InvalidOperationException("ResourceNotFoundException: Function not found: " + request.FunctionName);

				// A handler that throws ends in the result's Exception with no response, while the
				// SDK reports an error raised inside the function through the response's
				// FunctionError and payload.
				string result = handler(request.Payload) ?? string.Empty;
				response = new InvokeResponse();
				response.Payload = new MemoryStream(Encoding.UTF8.GetBytes(result));
			}
			catch (Exception e)
			{
				error = e;
				Debug.Log("Lambda " + request.FunctionName + " failed: " + e.Message);
			}

			if (callback != null)
				callback(new AmazonServiceResult<InvokeRequest, InvokeResponse>(request, response, error, options != null ? options.State : null));
		}
	}
}

namespace Amazon.Lambda.Model
{
	public class InvokeRequest : AmazonLambdaRequest
	{
		public string FunctionName { get; set; }
		public string Payload { get; set; }
	}

	public class InvokeResponse : AmazonWebServiceResponse
	{
		public MemoryStream Payload { get; set; }
	}
}
