// Stand-in for LitJson (JSON mapper, not served here): JsonMapper.ToJson/ToObject handing on to Newtonsoft.Json with LitJson's mapping rules.
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace LitJson
{
	public static class JsonMapper
	{
		/// LitJson maps public fields and public properties with getter and setter; lists are replaced on read, unknown keys skipped.
		/// Properties are written before fields, as LitJson does, so a field read later wins over a property computed from it;
		/// a member whose value has no mappable member (e.g. CustomInteger Score/Coin, computed from ScoreString/CoinString) is left out.
		static readonly JsonSerializerSettings _Settings = new JsonSerializerSettings
		{
			ContractResolver = new Resolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
		};

		public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, _Settings);

		public static T ToObject<T>(string json) => JsonConvert.DeserializeObject<T>(json, _Settings);

		class Resolver : DefaultContractResolver
		{
			protected override System.Collections.Generic.IList<JsonProperty> CreateProperties(System.Type type, MemberSerialization memberSerialization)
			{
				var members = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
					.Where(p => p.GetGetMethod() != null && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0)
					.Cast<MemberInfo>()
					.Concat(type.GetFields(BindingFlags.Public | BindingFlags.Instance));
				return members.Select(m => CreateProperty(m, memberSerialization))
					.Where(p => !(ResolveContract(p.PropertyType) is JsonObjectContract c && c.Properties.Count == 0))
					.ToList();
			}
		}
	}
}
