/*
 * Converts objects to and from JSON with Newtonsoft.Json. Both directions share one settings
 * object, whose resolver makes every serialized field writable so deserializing can fill it.
 */
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

/// <summary>
/// JSONの変換 (マスターデータの readonly 列にも書き込む)
/// </summary>
public static class JsonUtil
{
	private class FieldResolver : DefaultContractResolver
	{
		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			JsonProperty property = base.CreateProperty(member, memberSerialization);
			if (member is FieldInfo)
			{
				// The default resolver leaves readonly fields unwritable, so they would be skipped
				// on read; forcing Writable lets master data fill them.
				property.Writable = true;
			}
			return property;
		}
	}

	private static readonly JsonSerializerSettings m_Settings = new JsonSerializerSettings
	{
		ContractResolver = new FieldResolver(),
	};

	public static string GetSerialize(object obj)
	{
		return JsonConvert.SerializeObject(obj, m_Settings);
	}

	public static T GetDeserialize<T>(string json)
	{
		return JsonConvert.DeserializeObject<T>(json, m_Settings);
	}
}
