// Stand-in for AWS DynamoDB's object persistence model (Amazon.DynamoDBv2, .DataModel, .DocumentModel): a table is a local JSON file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Amazon.DynamoDBv2.DocumentModel;
using Amazon.Runtime;

namespace Amazon.DynamoDBv2
{
	public interface IAmazonDynamoDB
	{
	}

	public class AmazonDynamoDBClient : AmazonUnityServiceClient, IAmazonDynamoDB
	{
		public AmazonDynamoDBClient(AWSCredentials credentials, RegionEndpoint region) : base(credentials, region)
		{
		}
	}

	public delegate void AmazonDynamoDBCallback(AmazonDynamoDBResult result);
	public delegate void AmazonDynamoDBCallback<T>(AmazonDynamoDBResult<T> result);

	public class AmazonDynamoDBResult
	{
		public Exception Exception { get; private set; }

		public AmazonDynamoDBResult(Exception exception)
		{
			Exception = exception;
		}
	}

	public class AmazonDynamoDBResult<T>
	{
		public T Result { get; private set; }
		public Exception Exception { get; private set; }

		public AmazonDynamoDBResult(T result, Exception exception)
		{
			Result = result;
			Exception = exception;
		}
	}
}

namespace Amazon.DynamoDBv2.DocumentModel
{
	public abstract class DynamoDBEntry
	{
	}

	// Value is a string (a number is kept as its text).
	public class Primitive : DynamoDBEntry
	{
		public object Value { get; set; }
	}
}

namespace Amazon.DynamoDBv2.DataModel
{
	public interface IPropertyConverter
	{
		DynamoDBEntry ToEntry(object value);
		object FromEntry(DynamoDBEntry entry);
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class DynamoDBTableAttribute : Attribute
	{
		public string TableName { get; private set; }

		public DynamoDBTableAttribute(string tableName)
		{
			TableName = tableName;
		}
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class DynamoDBPropertyAttribute : Attribute
	{
		public Type Converter { get; private set; }

		public DynamoDBPropertyAttribute()
		{
		}

		public DynamoDBPropertyAttribute(Type converter)
		{
			Converter = converter;
		}
	}

	public class DynamoDBHashKeyAttribute : DynamoDBPropertyAttribute
	{
	}

	// Items are kept in <persistentDataPath>/AWS/DynamoDB/<table>.json as { hashKey: { property: value } }.
	public class DynamoDBContext
	{
		/// <summary>
		/// The client is ignored; items are read from and written to local files, not sent to the
		/// service.
		/// </summary>
		public DynamoDBContext(IAmazonDynamoDB client)
		{
		}

		/// <summary>
		/// Looks up by hash key alone, unlike the SDK, which also takes a range key for tables that
		/// have one; the callback runs before this method returns, where the SDK answers later.
		/// </summary>
		public void LoadAsync<T>(object hashKey, AmazonDynamoDBCallback<T> callback, AsyncOptions asyncOptions = null)
		{
			T result = default(T);
			Exception error = null;
			try
			{
				Dictionary<string, JsonElement> item;
				if (Table(typeof(T)).TryGetValue(KeyText(hashKey), out item))
					result = (T)FromItem(typeof(T), item);
			}
			catch (Exception e)
			{
				error = e;
			}
			if (callback != null)
				callback(new AmazonDynamoDBResult<T>(result, error));
		}

		public void SaveAsync<T>(T value, AmazonDynamoDBCallback callback, AsyncOptions asyncOptions = null)
		{
			Exception error = null;
			try
			{
				Dictionary<string, Dictionary<string, JsonElement>> table = Table(typeof(T));
				table[KeyOf(value)] = ToItem(value);
				LocalFiles.Write(TablePath(typeof(T)), table);
			}
			catch (Exception e)
			{
				error = e;
			}
			if (callback != null)
				callback(new AmazonDynamoDBResult(error));
		}

		static string TablePath(Type type)
		{
			DynamoDBTableAttribute table = type.GetCustomAttribute<DynamoDBTableAttribute>(true);
			if (table == null)
				throw new InvalidOperationException("Type " + type.Name + " is not attributed with DynamoDBTableAttribute");
			return LocalFiles.PathOf("DynamoDB", table.TableName);
		}

		static Dictionary<string, Dictionary<string, JsonElement>> Table(Type type)
		{
			return LocalFiles.Read<Dictionary<string, Dictionary<string, JsonElement>>>(TablePath(type));
		}

		// Stored properties: readable and writable, not indexers.
		static IEnumerable<PropertyInfo> Properties(Type type)
		{
			foreach (PropertyInfo p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
					yield return p;
			}
		}

		static string KeyText(object hashKey)
		{
			if (hashKey == null)
				throw new ArgumentNullException("hashKey");
			return Convert.ToString(hashKey, CultureInfo.InvariantCulture);
		}

		static string KeyOf(object value)
		{
			foreach (PropertyInfo p in Properties(value.GetType()))
			{
				if (p.GetCustomAttribute<DynamoDBHashKeyAttribute>(true) != null)
					return KeyText(p.GetValue(value));
			}
			throw new InvalidOperationException("Type " + value.GetType().Name + " has no DynamoDBHashKey property");
		}

		static IPropertyConverter ConverterOf(PropertyInfo p)
		{
			DynamoDBPropertyAttribute a = p.GetCustomAttribute<DynamoDBPropertyAttribute>(true);
			return a != null && a.Converter != null ? (IPropertyConverter)Activator.CreateInstance(a.Converter) : null;
		}

		static Dictionary<string, JsonElement> ToItem(object value)
		{
			Dictionary<string, JsonElement> item = new Dictionary<string, JsonElement>();
			foreach (PropertyInfo p in Properties(value.GetType()))
			{
				object v = p.GetValue(value);
				IPropertyConverter converter = ConverterOf(p);
				if (converter != null)
				{
					Primitive entry = converter.ToEntry(v) as Primitive;
					v = entry != null && entry.Value != null ? Convert.ToString(entry.Value, CultureInfo.InvariantCulture) : null;
				}
				else if (v != null && !(v is string) && !v.GetType().IsPrimitive)
				{
					// Types such as DateTime, decimal and lists, which the SDK converts on its
					// own, fail here unless the property names a converter.
					throw new InvalidOperationException("Type " + p.PropertyType.Name + " of " + p.Name + " is unsupported, it cannot be converted to DynamoDBEntry");
				}
				if (v != null)
					item[p.Name] = JsonSerializer.SerializeToElement(v, v.GetType());
			}
			return item;
		}

		static object FromItem(Type type, Dictionary<string, JsonElement> item)
		{
			object value = Activator.CreateInstance(type, true);
			foreach (PropertyInfo p in Properties(type))
			{
				JsonElement e;
				if (!item.TryGetValue(p.Name, out e))
					continue;
				IPropertyConverter converter = ConverterOf(p);
				if (converter != null)
					p.SetValue(value, converter.FromEntry(new Primitive { Value = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText() }));
				else
					p.SetValue(value, e.Deserialize(p.PropertyType));
			}
			return value;
		}
	}
}
