/*
 * Holds raw bytes. Reading keeps everything left in the stream, and writing copies the buffer out
 * unchanged. Before any read, or after ClearData, the buffer is a new 256-byte array.
 */
using System.IO;
using UnityEngine;

namespace NORVATEC.SaveData
{
	/// <summary>
	/// 原始数据流处理
	/// </summary>
	public class RawStreamHandler : IStreamHandler
	{
		public void WriteToStream(Stream _stream)
		{
			using (var ms = new MemoryStream(byteArray))
			{
				ms.CopyTo(_stream);
			}
		}

		public void ReadFromStream(System.IO.Stream _stream)
		{
			using (var ms = new System.IO.MemoryStream())
			{
				// Copies from the stream's current position to its end, such as the whole block
				// stream that a multi-block handler supplies.
				_stream.CopyTo(ms);
				byteArray = ms.ToArray();
			}
		}

		public void ClearData()
		{
			byteArray = new byte[256];
		}

		private byte[] byteArray = new byte[256];
	}
}
