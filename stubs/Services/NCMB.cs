// Stand-in for the NCMB (nifcloud mobile backend) SDK, the ranking server: an in-memory data store answering queries through the callbacks (cleared by Host.Reset).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NCMB
{
	/// The server's error (never raised: the in-memory store does not fail).
	public class NCMBException : Exception { }

	public class NCMBObject
	{
		/// The server's classes: class name → stored objects by objectId.
		internal static readonly Dictionary<string, Dictionary<string, Dictionary<string, object>>> Store = new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();
		static int _NextId;

		static NCMBObject() { Host.Resetting += () => { Store.Clear(); _NextId = 0; }; }

		readonly Dictionary<string, object> _Fields;
		readonly string _ClassName;
		public string ObjectId { get; private set; }

		public NCMBObject(string className) : this(className, null, new Dictionary<string, object>()) { }

		internal NCMBObject(string className, string objectId, Dictionary<string, object> fields)
		{
			_ClassName = className;
			ObjectId = objectId;
			_Fields = fields;
		}

		public object this[string key]
		{
			get { return _Fields.TryGetValue(key, out var v) ? v : null; }
			set { _Fields[key] = value; }
		}

		internal static Dictionary<string, Dictionary<string, object>> Class(string name)
		{
			if (!Store.TryGetValue(name, out var c))
				Store[name] = c = new Dictionary<string, Dictionary<string, object>>();
			return c;
		}

		/// Saves a copy of the fields (a new object gets its objectId) and answers through callback.
		public void SaveAsync(Action<NCMBException> callback)
		{
			if (ObjectId == null)
				ObjectId = (++_NextId).ToString("x8");
			Class(_ClassName)[ObjectId] = new Dictionary<string, object>(_Fields);
			Debug.Log("[NCMB] save " + _ClassName + "/" + ObjectId);
			callback?.Invoke(null);
		}
	}

	public class NCMBQuery<T> where T : NCMBObject
	{
		readonly string _ClassName;
		readonly List<Func<Dictionary<string, object>, bool>> _Where = new List<Func<Dictionary<string, object>, bool>>();
		string _OrderKey;

		/// The server's default page size.
		public int Limit { get; set; } = 100;

		public NCMBQuery(string className) { _ClassName = className; }

		public void OrderByDescending(string key) => _OrderKey = key;
		public void WhereEqualTo(string key, object value) => _Where.Add(f => Compare(Get(f, key), value) == 0);
		public void WhereGreaterThan(string key, object value) => _Where.Add(f => Compare(Get(f, key), value) > 0);

		public void FindAsync(Action<List<T>, NCMBException> callback) => Find(callback);

		public void Find(Action<List<T>, NCMBException> callback)
		{
			var found = Matches();
			if (_OrderKey != null)
				found = found.OrderByDescending(kv => Get(kv.Value, _OrderKey), Comparer<object>.Create(Compare));
			var list = found.Take(Limit).Select(kv => (T)new NCMBObject(_ClassName, kv.Key, new Dictionary<string, object>(kv.Value))).ToList();
			Debug.Log("[NCMB] find " + _ClassName + ": " + list.Count);
			callback(list, null);
		}

		public void CountAsync(Action<int, NCMBException> callback) => callback(Matches().Count(), null);

		IEnumerable<KeyValuePair<string, Dictionary<string, object>>> Matches() => NCMBObject.Class(_ClassName).Where(kv => _Where.All(w => w(kv.Value)));

		static object Get(Dictionary<string, object> f, string key) => f.TryGetValue(key, out var v) ? v : null;

		/// Numbers compare by value whatever their type; other values (strings, bools, null first) as themselves.
		static int Compare(object a, object b) => IsNumber(a) && IsNumber(b) ? Convert.ToDouble(a).CompareTo(Convert.ToDouble(b)) : System.Collections.Comparer.Default.Compare(a, b);

		static bool IsNumber(object o) => o != null && Type.GetTypeCode(o.GetType()) is >= TypeCode.SByte and <= TypeCode.Decimal;
	}
}
