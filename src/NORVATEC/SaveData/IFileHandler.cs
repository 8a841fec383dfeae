/*
 * Contract for files made of numbered handler slots, which can be saved or loaded all at once or
 * only for the listed slot indices.
 */
using System.Collections.Generic;

namespace NORVATEC.SaveData
{
	public interface IFileHandler
	{
		void SetStreamHandler(int index, IStreamHandler streamHandler);
		void Save();
		void Save(List<int> targetList);
		void Load();
		void Load(List<int> targetList);
	}
}
