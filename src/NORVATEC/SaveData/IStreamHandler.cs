/*
 * Contract for anything that can write itself to a stream, read itself back from one, or reset its
 * data.
 */
namespace NORVATEC.SaveData
{
	public interface IStreamHandler
	{
		/// <summary>
		/// Byte size of a long from BitConverter, used for each block's end-offset header.
		/// </summary>
		public const int LONG_BYTE_LENGTH = 8;
		void WriteToStream(System.IO.Stream _stream);
		void ReadFromStream(System.IO.Stream _stream);

		void ClearData();
	}
}
