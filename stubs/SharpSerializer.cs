// Stand-in for Polenter's SharpSerializer: it keeps the object's type and hands the work on to
// Newtonsoft.Json, with BSON for the binary form.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;

namespace Polenter.Serialization
{
	public class SharpSerializer
	{
		private static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All });
		private readonly bool binary;

		public SharpSerializer(bool binarySerialization)
		{
			binary = binarySerialization;
		}

		public void Serialize(object data, Stream stream)
		{
			using (JsonWriter writer = binary ? new BsonDataWriter(stream) : new JsonTextWriter(new StreamWriter(stream)))
				serializer.Serialize(writer, data);
		}

		public object Deserialize(Stream stream)
		{
			using (JsonReader reader = binary ? new BsonDataReader(stream) { DateTimeKindHandling = DateTimeKind.Local } : new JsonTextReader(new StreamReader(stream)))
				return serializer.Deserialize(reader);
		}
	}
}
