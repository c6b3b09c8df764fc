// Stand-in for Unity's UnityEngine.JsonUtility (engine not available here): Newtonsoft.Json over the fields Unity serializes (public, or marked [SerializeField]).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly JsonSerializerSettings _Settings = new JsonSerializerSettings { ContractResolver = new FieldResolver() };
		public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, _Settings);
		public static void FromJsonOverwrite(string json, object target) => JsonConvert.PopulateObject(json, target, _Settings);

		class FieldResolver : DefaultContractResolver
		{
			/// <summary>Fields of the type and its bases, down to the engine's own Object classes.</summary>
			protected override List<MemberInfo> GetSerializableMembers(Type t)
			{
				var list = new List<MemberInfo>();
				for (; t != null && t != typeof(object) && !(typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly); t = t.BaseType)
					list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(SerializeField.IsSaved));
				return list;
			}
			protected override JsonProperty CreateProperty(MemberInfo m, MemberSerialization ms)
			{
				var p = base.CreateProperty(m, ms);
				p.Readable = p.Writable = true;
				return p;
			}
		}
	}
}
