/*
 * Abstract base for handlers that keep one object of T, created with new T at start and again on
 * ClearData. Subclasses decide how that object is written to and read from a stream.
 */
using System;

namespace NORVATEC.SaveData
{
	public abstract class DataHandler<T> : IDataHandler<T> where T : class, new()
	{
		protected T dataRef = new T();
		public T DataRef
		{
			get => dataRef;
			set => dataRef = value;
		}

		public abstract event Action BeforeSave;
		public abstract event Action OnLoad;

		public void ClearData()
		{
			// This swaps in a new object rather than resetting the old one, so references taken
			// earlier through DataRef keep their old contents.
			dataRef = new T();
		}

		public abstract void ReadFromStream(System.IO.Stream _stream);
		public abstract void WriteToStream(System.IO.Stream _stream);
	}
}
