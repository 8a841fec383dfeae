/*
 * Read-only view of a handler's data object, plus the events raised before a save and after a
 * load.
 */
using System;

namespace NORVATEC.SaveData
{
    public interface IDataReader<T> where T : class
    {
        T DataRef { get; }

        event Action BeforeSave;
        event Action OnLoad;
    }
}
