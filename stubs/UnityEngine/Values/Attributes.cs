// Stand-in for Unity's serialization and inspector attributes (engine not available here): markers only.
using System;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
		/// <summary>The fields of a script that Unity saves: public or [SerializeField], and not [NonSerialized].</summary>
		internal static bool IsSaved(FieldInfo f) =>
			(f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute));
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DisallowMultipleComponent : Attribute { }
}
