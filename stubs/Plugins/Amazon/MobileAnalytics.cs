// Stand-in for AWS Mobile Analytics (Amazon.MobileAnalytics.MobileAnalyticsManager): recorded events are kept in memory and logged.
using System;
using System.Collections.Generic;
using System.Globalization;
using Amazon.Runtime;
using UnityEngine;

namespace Amazon.MobileAnalytics.MobileAnalyticsManager
{
	public class CustomEvent
	{
		readonly Dictionary<string, string> _attributes = new Dictionary<string, string>();
		readonly Dictionary<string, double> _metrics = new Dictionary<string, double>();

		public string EventType { get; private set; }

		public CustomEvent(string eventType)
		{
			EventType = eventType;
		}

		public void AddAttribute(string attributeName, string attributeValue)
		{
			_attributes[attributeName] = attributeValue;
		}

		public void AddMetric(string metricName, double metricValue)
		{
			_metrics[metricName] = metricValue;
		}

		public string GetAttribute(string attributeName)
		{
			string value;
			return _attributes.TryGetValue(attributeName, out value) ? value : null;
		}

		public double? GetMetric(string metricName)
		{
			double value;
			return _metrics.TryGetValue(metricName, out value) ? value : (double?)null;
		}

		public override string ToString()
		{
			List<string> parts = new List<string>();
			foreach (KeyValuePair<string, string> a in _attributes)
				parts.Add(a.Key + "=" + a.Value);
			foreach (KeyValuePair<string, double> m in _metrics)
				parts.Add(m.Key + "=" + m.Value.ToString(CultureInfo.InvariantCulture));
			return EventType + " {" + string.Join(", ", parts) + "}";
		}
	}

	// A purchase: Mobile Analytics' reserved event type, attribute and metric names.
	public class MonetizationEvent : CustomEvent
	{
		public MonetizationEvent() : base("_monetization.purchase")
		{
		}

		public string Currency { set { AddAttribute("_currency", value); } }
		public string ProductId { set { AddAttribute("_product_id", value); } }
		public string Store { set { AddAttribute("_store", value); } }
		public string TransactionId { set { AddAttribute("_transaction_id", value); } }
		public double? Quantity { set { if (value.HasValue) AddMetric("_quantity", value.Value); } }
		public double? ItemPrice { set { if (value.HasValue) AddMetric("_item_price", value.Value); } }
	}

	public class MobileAnalyticsManager
	{
		static readonly Dictionary<string, MobileAnalyticsManager> _instances = new Dictionary<string, MobileAnalyticsManager>();

		// Every recorded event, in order (for tests to read).
		public List<CustomEvent> RecordedEvents { get; private set; }
		public bool SessionPaused { get; private set; }

		readonly string _appId;

		MobileAnalyticsManager(string appId)
		{
			_appId = appId;
			RecordedEvents = new List<CustomEvent>();
		}

		/// <summary>
		/// The credential and region are ignored and nothing is sent anywhere, unlike the SDK,
		/// which submits recorded events to the service.
		/// </summary>
		public static MobileAnalyticsManager GetOrCreateInstance(AWSCredentials credential, RegionEndpoint regionEndpoint, string appId)
		{
			MobileAnalyticsManager manager;
			if (!_instances.TryGetValue(appId ?? string.Empty, out manager))
			{
				manager = new MobileAnalyticsManager(appId);
				_instances[appId ?? string.Empty] = manager;
			}
			return manager;
		}

		public void RecordEvent(CustomEvent customEvent)
		{
			RecordedEvents.Add(customEvent);
			Debug.Log("MobileAnalytics " + _appId + ": " + customEvent);
		}

		public void PauseSession()
		{
			SessionPaused = true;
			Debug.Log("MobileAnalytics " + _appId + ": session paused");
		}

		public void ResumeSession()
		{
			SessionPaused = false;
			Debug.Log("MobileAnalytics " + _appId + ": session resumed");
		}
	}
}
