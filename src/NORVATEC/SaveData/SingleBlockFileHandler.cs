/*
 * Saves one stream handler as the whole file, with no block headers. The slot index and target
 * lists are ignored, so every Save and Load covers that single handler. Until a handler is set,
 * both log an error and do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NORVATEC.SaveData
{
	public class SingleBlockFileHandler : IFileHandler
	{
		private string path;
		private IPersistProvider persistProvider;
		private IStreamHandler streamHandler;
		private byte[] cachedData;
		
		public SingleBlockFileHandler(string _path, IPersistProvider _persistProvider = null)
		{
			path = _path;
			persistProvider = _persistProvider ?? new PCAndMacPersistTool();
		}

		/// <summary>
		/// The index is ignored; each call replaces the one handler.
		/// </summary>
		public void SetStreamHandler(int i, IStreamHandler _serializer)
		{
			streamHandler = _serializer;
		}
		
		public void Save()
		{
			if (streamHandler == null)
			{
				Debug.LogError($"[{nameof(SingleBlockFileHandler)} {nameof(Save)}] dataSerialAndDeserial is null, path: {path}");
				return;
			}
			persistProvider.Persist(path, fs =>
			{
				if (streamHandler == null)
				{
					Debug.LogError("Empty Processor");
					return;
				}

				streamHandler.WriteToStream(fs);
			});
		}

		public void Save(List<int> targetList)
		{
			Save();
		}

		public void Load()
		{
			if (streamHandler == null)
			{
				Debug.LogError($"[{nameof(SingleBlockFileHandler)} {nameof(Load)}] dataSerialAndDeserial is null, path: {path}");
				return;
			}
			// With a missing file the callback is not run, so the handler keeps its current data.
			persistProvider.Unpersist(path, fs =>
			{
				streamHandler.ReadFromStream(fs);
			});
		}
		
		public void Load(List<int> targetList)
		{
			Load();
		}	
	}
}
