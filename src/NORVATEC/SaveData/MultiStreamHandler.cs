/*
 * Packs several child handlers into one stream as consecutive blocks, each prefixed by an 8-byte
 * end offset, so a group of handlers can fill a single slot of a file handler. Offsets count from
 * where writing began. This matches the positions of a stream that starts at that point when it is
 * read back, as ReadBlock in the multi-block handler provides. When the stream runs short, reading
 * either gives a child empty data or stops early.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace NORVATEC.SaveData
{
	public class MultiStreamHandler : IStreamHandler
	{
		private List<IStreamHandler> streamHandlerList;
		public MultiStreamHandler()
		{
			streamHandlerList = new List<IStreamHandler>();
		}
		public void SetStreamHandler(int index, IStreamHandler streamHandler)
		{
			if (index < 0)
			{
				Debug.LogError($"[{nameof(MultiStreamHandler)} {nameof(SetStreamHandler)}] invalid Index , index: {index}");
				return;
			}
			int serialCount = streamHandlerList.Count;
			if (index >= serialCount)
			{
				// Pads with nulls up to index, as in the multi-block file handler.
				for (int i = 0, diff = index - serialCount + 1; i < diff; i++)
				{
					streamHandlerList.Add(null);
				}
			}

			streamHandlerList[index] = streamHandler;
		}
		
		public void WriteToStream(System.IO.Stream _stream)
		{
			int blockCount = streamHandlerList.Count;
			long originalBlockInfoBytePos = _stream.Position;
			for (int i = 0; i < blockCount; i++)
			{
				long curBlockInfoPos = _stream.Position;
				// The header is reserved here and back-filled once the child's length is known. A
				// null child leaves an empty block.
				_stream.Position += IStreamHandler.LONG_BYTE_LENGTH;

				IStreamHandler dataHandlerWriteAndRead = streamHandlerList[i];
				if (dataHandlerWriteAndRead != null)
				{
					dataHandlerWriteAndRead.WriteToStream(_stream);
				}

				long endSerialPos = _stream.Position;

				_stream.Position = curBlockInfoPos;
				// Stored relative to the start position. For example, if writing begins at 100 and
				// the first block ends at 130, the header stores 30. That equals the stream
				// position at the block's end when read from a stream starting at 0.
				byte[] curPosByteArray = System.BitConverter.GetBytes(endSerialPos - originalBlockInfoBytePos);
				_stream.Write(curPosByteArray);
				_stream.Position = endSerialPos;
			}
		}

		public void ReadFromStream(System.IO.Stream _stream)
		{
			int blockCount = streamHandlerList.Count;

			for (int i = 0; i < blockCount; i++)
			{
				byte[] blockDataArray;
				// A missing header gives this child an empty stream and the loop moves on, so
				// children added after the data was written still get ReadFromStream.
				if (_stream.Position + IStreamHandler.LONG_BYTE_LENGTH > _stream.Length)
				{
					Debug.LogWarning("[MultiStreamHandler ReadFromStream] no more data when read from stream, might add new module, please check if not");
					blockDataArray = new byte[0];
				}
				else
				{
					byte[] curBlockEndByteIntArray = new byte[IStreamHandler.LONG_BYTE_LENGTH];
					_stream.Read(curBlockEndByteIntArray, 0, IStreamHandler.LONG_BYTE_LENGTH);
					long blockEndBytePos = System.BitConverter.ToInt64(curBlockEndByteIntArray);

					long curBlockBeginByteIntPos = _stream.Position;

					long blockDataByteLength = blockEndBytePos - curBlockBeginByteIntPos;
					// Data running past the end stops the read: this child and all later ones are
					// left untouched.
					if (_stream.Position + blockDataByteLength > _stream.Length)
					{
						Debug.LogWarning("[MultiStreamHandler ReadFromStream] no more data when read from stream, might add new module, please check if not");
						return;
					}

					blockDataArray = new byte[blockDataByteLength];
					_stream.Read(blockDataArray, 0, (int)blockDataByteLength);
				}

				if (streamHandlerList[i] != null)
				{
					using (MemoryStream blockStream = new MemoryStream(blockDataArray))
					{
						streamHandlerList[i].ReadFromStream(blockStream);
					}
				}
			}
		}

		public void ClearData()
		{
			// Null slots are skipped.
			foreach (var dataAndSerialize in streamHandlerList)
			{
				dataAndSerialize?.ClearData();
			}
		}
	}
}
