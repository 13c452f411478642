// Stand-in for the AWS SDK for Unity core (Amazon.RegionEndpoint, Amazon.Runtime): results, callbacks, credentials and client bases.
using System;

namespace Amazon
{
	public class RegionEndpoint
	{
		/// <summary>
		/// Only this region is defined; the SDK's RegionEndpoint has a field for each AWS region
		/// and a lookup by system name.
		/// </summary>
		public static readonly RegionEndpoint USEast1 = new RegionEndpoint("us-east-1");

		public string SystemName { get; private set; }

		RegionEndpoint(string systemName)
		{
			SystemName = systemName;
		}
	}
}

namespace Amazon.Runtime
{
	public class ImmutableCredentials
	{
		public string AccessKey { get; private set; }
		public string SecretKey { get; private set; }
		public string Token { get; private set; }

		public ImmutableCredentials(string accessKey, string secretKey, string token)
		{
			AccessKey = accessKey;
			SecretKey = secretKey;
			Token = token;
		}
	}

	public abstract class AWSCredentials
	{
		// Throws when no credentials can be had.
		public abstract ImmutableCredentials GetCredentials();
	}

	public abstract class RefreshingAWSCredentials : AWSCredentials
	{
		/// <summary>
		/// Does nothing here; the SDK's version drops the cached credentials so the next request
		/// fetches new ones.
		/// </summary>
		public virtual void ClearCredentials()
		{
		}
	}

	public class AsyncOptions
	{
		public object State { get; set; }
	}

	public abstract class AmazonServiceClient
	{
		protected AWSCredentials Credentials { get; private set; }
		protected RegionEndpoint Region { get; private set; }

		protected AmazonServiceClient(AWSCredentials credentials, RegionEndpoint region)
		{
			Credentials = credentials;
			Region = region;
		}
	}

	public abstract class AmazonUnityServiceClient : AmazonServiceClient
	{
		protected AmazonUnityServiceClient(AWSCredentials credentials, RegionEndpoint region) : base(credentials, region)
		{
		}
	}

	public abstract class AmazonWebServiceRequest
	{
	}

	public class AmazonWebServiceResponse
	{
	}

	public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> responseObject)
		where TRequest : AmazonWebServiceRequest
		where TResponse : AmazonWebServiceResponse;

	public class AmazonServiceResult<TRequest, TResponse>
		where TRequest : AmazonWebServiceRequest
		where TResponse : AmazonWebServiceResponse
	{
		public TRequest Request { get; private set; }
		public TResponse Response { get; private set; }
		public Exception Exception { get; private set; }
		public object state { get; private set; }

		public AmazonServiceResult(TRequest request, TResponse response, Exception exception, object state)
		{
			Request = request;
			Response = response;
			Exception = exception;
			this.state = state;
		}
	}
}
