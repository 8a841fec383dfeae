/*
 * Holds loaded objects by id so managers can return them without loading again. While the cache is
 * off, every method is a no-op, returns false or returns null, and it stays off until Init(true).
 * Entries stay until Remove, or until AfterLoaded receives null; nothing evicts them on its own.
 * GetInfo formats every entry as a debug string.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace PELTARO.Game
{
    public class ResourcesCache
    {
        private Dictionary<string, Object> dict = new Dictionary<string, Object>();
        private bool isOn;

        public string GetInfo()
        {
            return "Cache Info: \n" +
                " --DictByType: \n" +
                string.Join("\n", dict.Select(kv => string.Format("    {0}: {1}", kv.Key, kv.Value))) + "\n" +
                "--DictByTypeName: \n";
        }
        public void Init(bool _isOn)
        {
            isOn = _isOn;
            if (isOn == false) { return; }
        }
        public bool IfCached(string _id)
        {
            if (!isOn) { return false; }

            if (dict != null && dict.ContainsKey(_id))
            {
                return true;
            }

            return false;
        }
        public T Load<T>(string _id) where T : Object
        {
            if (!isOn) { return null; }
            if (dict.TryGetValue(_id, out Object cached))
            {
                // The as cast returns null when the stored object is not a T, so one entry can
                // read as present for one type and missing for another.
                return cached as T;
            }
            return null;
        }
        public void Remove(string _id)
        {
            if (!isOn) { return; }
            if (dict != null && dict.ContainsKey(_id))
            {
                dict.Remove(_id);
            }
        }
        public void Set(string _id, Object _targetResource)
        {
            if (!isOn) { return; }
            // The indexer overwrites an existing entry for the same id instead of throwing.
            dict[_id] = _targetResource;
        }

        /// <summary>
        /// A non-null result is stored; a null result drops any earlier entry for that id.
        /// </summary>
        public void AfterLoaded(string _id, Object _targetResource)
        {
            if (!isOn) { return; }
            if (_targetResource != null)
            {
                Set(_id, _targetResource);
            }
            else
            {
                Remove(_id);
            }
        }
    }
}
