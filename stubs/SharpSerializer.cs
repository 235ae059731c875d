// Stand-in for Polenter's SharpSerializer in its binary form, the only one the game asks for: it keeps
// the object's type and hands the work on to Newtonsoft.Json's BSON.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;

namespace Polenter.Serialization
{
	public class SharpSerializer
	{
		private static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All });

		public SharpSerializer(bool binarySerialization)
		{
		}

		public void Serialize(object data, Stream stream)
		{
			using (var writer = new BsonDataWriter(stream))
				serializer.Serialize(writer, data);
		}

		public object Deserialize(Stream stream)
		{
			using (var reader = new BsonDataReader(stream) { DateTimeKindHandling = DateTimeKind.Local })
				return serializer.Deserialize(reader);
		}
	}
}
