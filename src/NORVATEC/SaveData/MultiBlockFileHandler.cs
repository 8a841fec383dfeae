/*
 * Saves a list of slot handlers into one file as consecutive blocks. Each block is preceded by an
 * 8-byte header that holds the absolute offset where that block ends. The whole file image is kept
 * in cachedData: it is read once through the persist provider, by the first Load or by a partial
 * Save, and every Save replaces it with the bytes it just wrote. A partial Save copies every
 * untargeted block from the cache, so only the chosen slots change. A partial Load hands data only
 * to the chosen slots. Slots without a handler keep their stored bytes.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace NORVATEC.SaveData
{
	public class MultiBlockFileHandler : IFileHandler
	{
		/// <summary>
		/// Indexed by block number, and slots may be null. The list's count sets how many blocks
		/// are saved and loaded.
		/// </summary>
		private List<IStreamHandler> serialAndDeserialList;
		private IPersistProvider persistProvider;
		/// <summary>
		/// Full file image, null until the first load or save. Once it is set, Load reads this copy
		/// instead of the file.
		/// </summary>
		private byte[] cachedData;
		private string path;
		public MultiBlockFileHandler(string _path, IPersistProvider _persistProvider = null)
		{
			serialAndDeserialList = new List<IStreamHandler>();
			path = _path;
			// Defaults to plain files under the platform's persistent data path.
			persistProvider = _persistProvider ?? new PCAndMacPersistTool();
		}

		public void SetStreamHandler(int index, IStreamHandler serializer)
		{
			if (index < 0)
			{
				Debug.LogError($"[{nameof(MultiBlockFileHandler)} {nameof(Save)}] invalid Index , {nameof(path)}: {path}, index: {index}");
				return;
			}
			int serialCount = serialAndDeserialList.Count;
			if (index >= serialCount)
			{
				// Pads with nulls up to index. For example, a count of 2 and an index of 4 adds
				// three nulls, for slots 2, 3 and 4.
				for (int i = 0, diff = index - serialCount + 1; i < diff; i++)
				{
					serialAndDeserialList.Add(null);
				}
			}

			serialAndDeserialList[index] = serializer;
		}
		
		/// <summary>
		/// 新的持久化策略，每个模块都会写入固定长度，用来表示自身的结束位置，这个位置是通过当前写入的流的位置来确定的
		/// 比如一个文件有五种内容，如果它们依次写入，那么它们会依次用一个长长的8字节数字表示它们的结束位置，基本上都是比较大的数。
		/// </summary>
		public void Save()
		{
			Save(GetAllList());
		}

		/// <summary>
		/// Removes out-of-range indices from the caller's list in place. For example, with 3 slots
		/// the target list [1, 5] becomes [1], so blocks 0 and 2 are copied from the cache and only
		/// block 1 is written by its handler.
		/// </summary>
		public void Save(List<int> targetList)
		{
			int blockCount = serialAndDeserialList.Count;

			List<int> untargetList = new List<int>();
			targetList.RemoveAll((i) => i < 0 || i >= blockCount);
			for (int i = 0; i < blockCount; i++)
			{
				if (targetList.Contains(i))
				{
					// A targeted slot with no handler is treated as untargeted. Its stored bytes
					// survive, and WriteToStream is never called on null.
					if (serialAndDeserialList[i] == null)
					{
						//如果写入一个空的
						untargetList.Add(i);
					}
				}
				else
				{
					untargetList.Add(i);
				}
			}

			// Untargeted blocks that have no stored data fall back to these empty arrays and are
			// written as a bare header.
			var untargetedStreamList = new List<byte[]>();
			for (int i = 0; i < blockCount; i++)
			{
				untargetedStreamList.Add(new byte[0]);
			}
			
			// Blocks left out of this save keep what the file holds, even before any load
			if (cachedData == null && untargetList.Count != 0)
			{
				// An empty target list only fills cachedData from the file, without passing data
				// to any handler.
				Load(new List<int>());
			}

			if (cachedData != null && untargetList.Count != 0)
			{
				long curPosInFile = 0;

				for (int i = 0; i < blockCount; i++)
				{
					// A header that ends exactly at the end of the cache is skipped; its block
					// would hold no bytes anyway.
					if (curPosInFile + IStreamHandler.LONG_BYTE_LENGTH < cachedData.Length)
					{
						byte[] curBlockEndByteIntArray = CopyByteArray(cachedData, curPosInFile, IStreamHandler.LONG_BYTE_LENGTH);
						curPosInFile += IStreamHandler.LONG_BYTE_LENGTH;
						long blockEndBytePos = System.BitConverter.ToInt64(curBlockEndByteIntArray);
						
						if (untargetList.Contains(i))
						{
							long curBlockBeginByteIntPos = curPosInFile;

							// Offsets are absolute, so the length is the end offset minus the data
							// start. For example, a header at 0 that reads 18 gives data bytes 8
							// to 17 (10 bytes), and the next header starts at 18.
							long blockDataByteLength = blockEndBytePos - curBlockBeginByteIntPos;
							byte[] block = CopyByteArray(cachedData, curBlockBeginByteIntPos, blockDataByteLength);
							untargetedStreamList[i] = block;
						}
						// Jumping to the end offset skips this block's data whether or not it was
						// kept.
						curPosInFile = blockEndBytePos;
					}
				}
			}		
			
			persistProvider.Persist(path, (stream) =>
			{
				using (var ms = new MemoryStream())
				{
					for (int i = 0; i < blockCount; i++)
					{
						IStreamHandler dataHandlerWriteAndRead = serialAndDeserialList[i];

						long curBlockInfoPos = ms.Position;
						// Reserves the header. The end offset is only known after the block is
						// written, so it is back-filled below.
						ms.Position += IStreamHandler.LONG_BYTE_LENGTH;
						
						if (untargetList.Contains(i))
						{
							ms.Write(untargetedStreamList[i]);
						}
						else
						{
							dataHandlerWriteAndRead.WriteToStream(ms);
						}
						
						long endSerialPos = ms.Position;

						ms.Position = curBlockInfoPos;
						// The end offset counts from the start of the whole file, as Load and the
						// cache parsing above expect.
						byte[] curPosByteArray = System.BitConverter.GetBytes(endSerialPos);
						ms.Write(curPosByteArray);
						ms.Position = endSerialPos;
					}

					long msLength = ms.Position;

					// Refreshes the cache with exactly the bytes passed to the provider's stream,
					// so later loads and partial saves match what was written.
					cachedData = new byte[msLength];
					ms.Position = 0;
					ms.Read(cachedData);
					ms.WriteTo(stream);
				}
			});
		}

		public void Load()
		{
			Load(GetAllList());
		}

		/// <summary>
		/// Walks every header in order, because block positions are only found by chaining end
		/// offsets. ReadFromStream is called only on the listed slots, and an empty list just fills
		/// the cache.
		/// </summary>
		public void Load(List<int> targetList)
		{
			// The file is read once per instance. With the default provider, a missing file never
			// runs the callback, so the cache stays null.
			if (cachedData == null)
			{
				persistProvider.Unpersist(path, (stream) =>
				{
					using (var ms = new MemoryStream())
					{
						stream.CopyTo(ms);
						cachedData = ms.ToArray();
					}
				});
			}

			if (cachedData == null)
			{
				// An empty cache makes every targeted slot read an empty stream below.
				cachedData = new byte[0];
			}

			int blockCount = serialAndDeserialList.Count;
			long curPosInFile = 0;
			
			for (int i = 0; i < blockCount; i++)
			{
				// Slots beyond the stored blocks, such as handlers added after the file was
				// written, get an empty stream.
				if (curPosInFile + IStreamHandler.LONG_BYTE_LENGTH > cachedData.Length)
				{
					if (targetList.Contains(i))
						ReadBlock(new byte[0], i);
					continue;
				}

				byte[] curBlockEndByteIntArray = CopyByteArray(cachedData, curPosInFile, IStreamHandler.LONG_BYTE_LENGTH);
				long blockEndBytePos = System.BitConverter.ToInt64(curBlockEndByteIntArray);
				
				if (targetList.Contains(i))
				{
					// An end offset past the cache gives this slot an empty stream. The position
					// still jumps to that offset, so every later slot fails the header check and
					// also reads empty.
					if (blockEndBytePos > cachedData.Length)
					{
						ReadBlock(new byte[0], i);
					}
					else
					{
						// The header is skipped explicitly only here; for other slots, the jump to
						// blockEndBytePos below covers it.
						curPosInFile += IStreamHandler.LONG_BYTE_LENGTH;

						long curBlockBeginByteIntPos = curPosInFile;

						long blockDataByteLength = blockEndBytePos - curBlockBeginByteIntPos;
						byte[] blockDataArray = CopyByteArray(cachedData, curBlockBeginByteIntPos, blockDataByteLength);
						ReadBlock(blockDataArray, i);
					}
				}
				curPosInFile = blockEndBytePos;
			}
		}

		//防止每次Save和Load的时候重复创建list
		private List<int> indexList;
		/// <summary>
		/// Returns one cached list of every slot index, rebuilt only when the slot count changes.
		/// Save's in-place filtering leaves it intact, since all its entries are in range.
		/// </summary>
		private List<int> GetAllList()
		{
			int blockCount = serialAndDeserialList.Count;
			if (indexList == null || indexList.Count != blockCount)
			{
				indexList = new List<int>();
				for (int i = 0; i < blockCount; i++)
				{
					indexList.Add(i);
				}
			}

			return indexList;
		}

		/// <summary>
		/// Copies byte by byte, starting at the long offset curPos, into a new array of exactly
		/// length bytes.
		/// </summary>
		private static byte[] CopyByteArray(byte[] sourceByteArray, long curPos, long length)
		{
			byte[] byteArray = new byte[length];
			for (int i = 0; i < length; i++)
			{
				byteArray[i] = sourceByteArray[i + curPos];
			}

			return byteArray;
		}

		/// <summary>
		/// Gives the slot's handler a fresh stream over just its block, starting at position 0.
		/// Null slots are skipped.
		/// </summary>
		void ReadBlock(byte[] blockDataArray, int index)
		{
			if (serialAndDeserialList[index] != null)
			{
				using (MemoryStream blockStream = new MemoryStream(blockDataArray))
				{
					serialAndDeserialList[index].ReadFromStream(blockStream);
				}
			}
		}
	}
}
