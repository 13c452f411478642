// Stand-in for AWS Cognito Sync (Amazon.CognitoSync.SyncManager): a dataset is a local key-value file; a second file stands for the server copy.
using System;
using System.Collections.Generic;
using Amazon.CognitoIdentity;
using Amazon.Runtime;

namespace Amazon.CognitoSync.SyncManager
{
	public class CognitoSyncManager
	{
		readonly CognitoAWSCredentials _credentials;

		/// <summary>
		/// The region endpoint is ignored; datasets live in local files whatever region is passed,
		/// where the SDK talks to the Cognito Sync service in that region.
		/// </summary>
		public CognitoSyncManager(CognitoAWSCredentials credentials, RegionEndpoint endpoint)
		{
			_credentials = credentials;
		}

		public Dataset OpenOrCreateDataset(string datasetName)
		{
			return new Dataset(datasetName, _credentials);
		}
	}

	/// <summary>
	/// Holds only a key and a value; the SDK's Record also carries a sync count and modification
	/// times.
	/// </summary>
	public class Record
	{
		public string Key { get; private set; }
		public string Value { get; private set; }

		public Record(string key, string value)
		{
			Key = key;
			Value = value;
		}
	}

	public class SyncConflict
	{
		public string Key { get; private set; }
		public Record RemoteRecord { get; private set; }

		public SyncConflict(string key, string remoteValue)
		{
			Key = key;
			RemoteRecord = new Record(key, remoteValue);
		}

		public Record ResolveWithValue(string newValue)
		{
			return new Record(Key, newValue);
		}
	}

	public class SyncSuccessEvent : EventArgs
	{
	}

	public class SyncFailureEvent : EventArgs
	{
		public Exception Exception { get; private set; }

		public SyncFailureEvent(Exception exception)
		{
			Exception = exception;
		}
	}

	public class Dataset
	{
		// values: the device's records; synced: the records as of the last sync (to tell who changed what).
		internal class LocalCopy
		{
			public Dictionary<string, string> values { get; set; } = new Dictionary<string, string>();
			public Dictionary<string, string> synced { get; set; } = new Dictionary<string, string>();
		}

		// Return true after calling Resolve to go on with the sync, false to cancel it.
		public Func<Dataset, List<SyncConflict>, bool> OnSyncConflict;
		public event EventHandler<SyncSuccessEvent> OnSyncSuccess;
		public event EventHandler<SyncFailureEvent> OnSyncFailure;

		readonly string _name;
		readonly CognitoAWSCredentials _credentials;

		internal Dataset(string name, CognitoAWSCredentials credentials)
		{
			_name = name;
			_credentials = credentials;
		}

		string LocalPath { get { return LocalFiles.PathOf("CognitoSync", _name); } }
		static string ServerPath(string name) { return LocalFiles.PathOf("CognitoSync/server", name); }

		// Test-only: changes (or, with null, removes) a record in the server copy of a dataset.
		public static void SetServerValueForTesting(string datasetName, string key, string value)
		{
			Dictionary<string, string> server = LocalFiles.Read<Dictionary<string, string>>(ServerPath(datasetName));
			Set(server, key, value);
			LocalFiles.Write(ServerPath(datasetName), server);
		}

		public string Get(string key)
		{
			string value;
			return LocalFiles.Read<LocalCopy>(LocalPath).values.TryGetValue(key, out value) ? value : null;
		}

		public IDictionary<string, string> GetAll()
		{
			return LocalFiles.Read<LocalCopy>(LocalPath).values;
		}

		public void Put(string key, string value)
		{
			LocalCopy local = LocalFiles.Read<LocalCopy>(LocalPath);
			Set(local.values, key, value);
			LocalFiles.Write(LocalPath, local);
		}

		// Takes the resolved values and marks the server's current values as seen, so they are pushed on.
		public void Resolve(List<Record> remoteRecords)
		{
			LocalCopy local = LocalFiles.Read<LocalCopy>(LocalPath);
			Dictionary<string, string> server = LocalFiles.Read<Dictionary<string, string>>(ServerPath(_name));
			foreach (Record record in remoteRecords)
			{
				Set(local.values, record.Key, record.Value);
				Set(local.synced, record.Key, Value(server, record.Key));
			}
			LocalFiles.Write(LocalPath, local);
		}

		/// <summary>
		/// Runs to its end on the calling thread, so OnSyncConflict, OnSyncSuccess and
		/// OnSyncFailure all fire before it returns, where the SDK syncs with the service in the
		/// background and raises them later.
		/// </summary>
		public void Synchronize()
		{
			try
			{
				_credentials.GetCredentials();
			}
			catch (Exception e)
			{
				Fail(e);
				return;
			}

			for (int pass = 0; ; pass++)
			{
				LocalCopy local = LocalFiles.Read<LocalCopy>(LocalPath);
				Dictionary<string, string> server = LocalFiles.Read<Dictionary<string, string>>(ServerPath(_name));

				HashSet<string> keys = new HashSet<string>(local.values.Keys);
				keys.UnionWith(local.synced.Keys);
				keys.UnionWith(server.Keys);

				Dictionary<string, string> merged = new Dictionary<string, string>(local.values);
				List<SyncConflict> conflicts = new List<SyncConflict>();
				foreach (string key in keys)
				{
					string mine = Value(local.values, key), theirs = Value(server, key), before = Value(local.synced, key);
					if (theirs == before || theirs == mine)
						continue;
					if (mine == before)
						Set(merged, key, theirs);
					else
						conflicts.Add(new SyncConflict(key, theirs));
				}

				if (conflicts.Count == 0)
				{
					local.values = merged;
					local.synced = new Dictionary<string, string>(merged);
					LocalFiles.Write(ServerPath(_name), merged);
					LocalFiles.Write(LocalPath, local);
					if (OnSyncSuccess != null)
						OnSyncSuccess(this, new SyncSuccessEvent());
					return;
				}

				if (pass > 0)
				{
					Fail(new InvalidOperationException("Sync conflicts left unresolved in dataset " + _name + ": " + conflicts[0].Key));
					return;
				}

				bool proceed;
				if (OnSyncConflict != null)
				{
					proceed = OnSyncConflict(this, conflicts);
				}
				else
				{
					Resolve(conflicts.ConvertAll(c => c.RemoteRecord));
					proceed = true;
				}
				if (!proceed)
				{
					Fail(new OperationCanceledException("Sync canceled on conflict in dataset " + _name));
					return;
				}
			}
		}

		void Fail(Exception e)
		{
			if (OnSyncFailure != null)
				OnSyncFailure(this, new SyncFailureEvent(e));
		}

		static string Value(Dictionary<string, string> d, string key)
		{
			string value;
			return d.TryGetValue(key, out value) ? value : null;
		}

		static void Set(Dictionary<string, string> d, string key, string value)
		{
			if (value == null)
				d.Remove(key);
			else
				d[key] = value;
		}
	}
}
