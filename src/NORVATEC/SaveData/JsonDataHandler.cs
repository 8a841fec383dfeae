/*
 * Stores T as UTF-8 JSON. Writing raises BeforeSave and then serializes; reading deserializes and
 * then raises OnLoad, and a null result becomes a new T. Instances built without their own
 * serializer share one static serializer.
 */
using System;
using Newtonsoft.Json;

namespace NORVATEC.SaveData
{
	public class JsonDataHandler<T> : DataHandler<T> where T : class, new()
	{
		/// <summary>
		/// Every instance built without its own serializer uses this one, so settings changed here
		/// reach all of them.
		/// </summary>
		public static JsonSerializer staticJsonSerializer = new JsonSerializer();
		private JsonSerializer serializer;
		public override event Action BeforeSave;
		public override event Action OnLoad;

		public JsonDataHandler(JsonSerializer _serializer = null)
		{
			if (_serializer != null)
			{
				serializer = _serializer;
			}
			else
			{
				serializer = staticJsonSerializer;
			}
		}

		public override void WriteToStream(System.IO.Stream _stream)
		{
			// Raised before serializing so that listeners can update dataRef first.
			BeforeSave?.Invoke();
			// leaveOpen is true, so the caller's stream stays usable afterwards; the multi-block
			// writers keep writing into it after this block.
			using (var writer = new System.IO.StreamWriter(_stream, System.Text.Encoding.UTF8, 1024, true))
			using (JsonWriter jsonWriter = new JsonTextWriter(writer))
			{
				serializer.Serialize(jsonWriter, dataRef);
			}
		}

		public override void ReadFromStream(System.IO.Stream _stream)
		{
			using (var reader = new System.IO.StreamReader(_stream, System.Text.Encoding.UTF8))
			using (JsonReader jsonReader = new JsonTextReader(reader))
			{
				dataRef = serializer.Deserialize<T>(jsonReader);
			}

			// A null result, for example from the JSON literal null, is replaced so that OnLoad
			// listeners always see a non-null DataRef.
			if (dataRef == null)
			{
				dataRef = new T();
			}

			OnLoad?.Invoke();
		}
	}
}
