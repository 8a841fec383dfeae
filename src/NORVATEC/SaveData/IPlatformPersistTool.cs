/*
 * Storage provider that can also delete the item at a path and report whether one exists.
 */
namespace NORVATEC.SaveData
{
	public interface IPlatformPersistTool : IPersistProvider
	{
		void Delete(string _path);
		bool Has(string _path);
	}
}
