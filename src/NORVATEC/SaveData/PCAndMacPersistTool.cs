/*
 * Reads and writes plain files under Unity's persistent data path. Writing to an existing file
 * goes through a numbered temporary copy, which replaces the original only after the callback
 * finishes. If the callback throws, the file it was writing is deleted. Reading calls the callback
 * only when the file exists, so a missing file produces no call.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace NORVATEC.SaveData
{
	public class PCAndMacPersistTool : IPlatformPersistTool
	{
		/// <summary>
		/// Persistent data path, cached on first use by GetFullPath.
		/// </summary>
		protected string fullPath;

		public void Persist(string _path, Action<Stream> _streamProcessAction)
		{
			if (_streamProcessAction == null)
			{
				Debug.LogError("[PCAndMacFilePersistTool Persist] streamProcessAction is null");
				return;
			}
			string path = GetFullPath(_path);

			string dir = Path.GetDirectoryName(path);
			if (!Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}

			Stream stream;
			bool needReplace = false;
			string tempPath = string.Empty;
			// With no existing file there is nothing to keep intact, so the target is written
			// directly.
			if (!File.Exists(path))
			{
				needReplace = false;
				stream = File.Open(path, FileMode.Create, FileAccess.Write);
			}
			else
			{
				needReplace = true;
				// For example, if "save.dat" exists the write goes to "save (1).dat", or to "save
				// (2).dat" if that one exists too.
				tempPath = GetNewFilePath(path);
				stream = File.Open(tempPath, FileMode.Create, FileAccess.Write);
			}

			try
			{
				_streamProcessAction.Invoke(stream);
			}
			catch
			{
				// A failed write closes its file and leaves no partial file behind
				stream.Close();
				File.Delete(needReplace ? tempPath : path);
				throw;
			}
			stream.Close();

			// Copy then delete replaces the original only after the whole callback has returned.
			if (needReplace && File.Exists(tempPath))
			{
				File.Copy(tempPath, path, true);
				File.Delete(tempPath);
			}
		}

		public void Unpersist(string _path, Action<Stream> _streamProcessAction)
		{
			if (_streamProcessAction == null)
			{
				Debug.LogError("[PCAndMacFilePersistTool Unpersist] streamProcessAction is null");
				return;
			}
			string path = GetFullPath(_path);

			if (File.Exists(path))
			{
				var stream = File.OpenRead(path);
				try
				{
					_streamProcessAction?.Invoke(stream);
				}
				finally
				{
					stream.Close();
				}
			}
		}

		public void Delete(string _path)
		{
			string path = GetFullPath(_path);

			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}

		public bool Has(string _path)
		{
			return File.Exists(GetFullPath(_path));
		}

		public void Copy(string _path, string _newPath)
		{
			string path = GetFullPath(_path);
			string newPath = GetFullPath(_newPath);
			if (File.Exists(path))
			{
				// The copy never overwrites: if newPath exists, it lands on a numbered name such
				// as "name (1).ext".
				string tempPath = GetNewFilePath(newPath);
				File.Copy(path, tempPath);
			}
		}

		private string GetNewFilePath(string targetPath)
		{
			int index = 1;
			string tempPath = targetPath;
			string extension = Path.GetExtension(targetPath);
			int extensionLength = extension.Length;
			// Loops until it finds a free name. The first free candidate is returned, which is
			// targetPath itself when that file does not exist.
			while (File.Exists(tempPath))
			{
				tempPath = string.Format("{0} ({1}){2}", targetPath.Remove(targetPath.Length - extensionLength, extensionLength), index, extension);
				index++;
			}

			return tempPath;
		}

		/// <summary>
		/// Virtual so that a subclass can use a different root; the given path is combined with the
		/// cached root.
		/// </summary>
		protected virtual string GetFullPath(string _path)
		{
			if (fullPath == null)
			{
				StringBuilder builder = new StringBuilder();
				builder.Append(Application.persistentDataPath);
				fullPath = builder.ToString();
			}

			return Path.Combine(fullPath, _path);
		}
	}
}
