/*
 * Wraps another provider so that what the callback writes is gzip-compressed and then
 * AES-encrypted before it reaches the inner stream; reading reverses these steps. The stored
 * layout is a 4-byte IV length, then the IV, then the ciphertext. A fresh IV is generated on every
 * save, while the key is built from the string passed to the constructor.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace NORVATEC.SaveData
{
	public class ZipAndEncryptedPersistProvider : IPersistProvider
	{
		/// <summary>
		/// String from which the AES key is rebuilt on every call.
		/// </summary>
		private string dengGongWuDi;
		private IPersistProvider persistProvider;
		public ZipAndEncryptedPersistProvider(IPersistProvider persistProvider, string _dengGongWuDi)
		{
			this.persistProvider = persistProvider;
			dengGongWuDi = _dengGongWuDi;
		}
		public void Persist(string _path, Action<Stream> _streamProcessAction)
		{
			persistProvider.Persist(_path, (_stream) =>
			{
				using (var aesAlg = Aes.Create())
				{
					aesAlg.GenerateIV();
					aesAlg.Key = ConvertToKeyBytesFunc.ConvertToKeyBytes(aesAlg, dengGongWuDi);
					var encryptor = aesAlg.CreateEncryptor();
					// BitConverter.GetBytes on an int gives 4 bytes, which Unpersist reads back as
					// the length prefix.
					_stream.Write(BitConverter.GetBytes(aesAlg.IV.Length));
					_stream.Write(aesAlg.IV);
					// leaveOpen keeps the inner provider's stream open, since that provider closes
					// it itself. Disposal runs in reverse order: the gzip stream flushes first,
					// then the crypto stream writes its final padded block.
					using (CryptoStream cryptoStream = new CryptoStream(_stream, encryptor, CryptoStreamMode.Write, true))
					using (GZipStream gZipStream = new GZipStream(cryptoStream, CompressionMode.Compress, true))
					{
						_streamProcessAction(gZipStream);
					}
				}
			});
		}

		public void Unpersist(string _path, Action<Stream> _streamProcessAction)
		{
			persistProvider.Unpersist(_path, (_stream) =>
			{
				using (var aesAlg = Aes.Create())
				{
					byte[] ivAndKeyLength = new byte[4];
					// Reads the same layout Persist wrote: the length prefix, then that many IV
					// bytes.
					_stream.Read(ivAndKeyLength, 0, 4);
					int ivLength = BitConverter.ToInt32(ivAndKeyLength);
					byte[] iv = new byte[ivLength];
					_stream.Read(iv, 0, ivLength);
					// The key is rebuilt from the same string, so it matches the one used when
					// saving.
					var decryptor = aesAlg.CreateDecryptor(ConvertToKeyBytesFunc.ConvertToKeyBytes(aesAlg, dengGongWuDi), iv);
					using (CryptoStream cryptoStream = new CryptoStream(_stream, decryptor, CryptoStreamMode.Read, true))
					using (GZipStream gZipStream = new GZipStream(cryptoStream, CompressionMode.Decompress))
					{
						_streamProcessAction(gZipStream);
					}
				}
			});
		}

		internal static class ConvertToKeyBytesFunc
		{
			/// <summary>
			/// GenerateKey here only serves to give algorithm.Key its required length. The
			/// password's UTF-8 bytes are then cut or zero-padded to that length; for example, a
			/// 10-byte string and a 32-byte key give 10 string bytes followed by 22 zeros.
			/// </summary>
			public static byte[] ConvertToKeyBytes(SymmetricAlgorithm algorithm, string password)
			{
				//每次可以修正密钥为对应加密算法实例要求的大小
				algorithm.GenerateKey();
				byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
				var requiredKeyLength = algorithm.Key.Length;
				//根据需要调整passwordBytes数组的大小
				if (passwordBytes.Length != requiredKeyLength)
				{
					byte[] tempPasswordBytes = new byte[requiredKeyLength];
					Array.Copy(passwordBytes, tempPasswordBytes, Math.Min(passwordBytes.Length, tempPasswordBytes.Length));
					passwordBytes = tempPasswordBytes;
				}
				return passwordBytes;
			}
		}

	}
}
