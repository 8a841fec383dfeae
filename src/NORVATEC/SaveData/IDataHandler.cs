/*
 * Combines IDataReader and IStreamHandler into one type and adds no members.
 */
namespace NORVATEC.SaveData
{
	public interface IDataHandler<T> : IDataReader<T>, IStreamHandler where T : class
	{
	}
}
