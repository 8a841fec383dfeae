/*
 * Storage contract: each call opens the stored item at a path and hands its stream to a callback
 * that writes to it or reads from it.
 */
using System;
using System.IO;

namespace NORVATEC.SaveData
{
	public interface IPersistProvider
	{
		void Persist(string _path, Action<Stream> _streamProcessAction);
		void Unpersist(string _path, Action<Stream> _streamProcessAction);
	}
}
