/*
 * Extension helpers: RemoveValue deletes every dictionary entry whose value is a given Unity
 * object, and Is tests whether a type equals another type or derives from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace PELTARO.Game
{
    public static class ResourcesLoadRelatedExtentionMethods
    {
        /// <summary>
        /// Shared buffer of keys to delete, cleared at the start of each RemoveValue call.
        /// </summary>
        private static List<System.Object> deletedAsset = new List<System.Object>();
        public static void RemoveValue<TKey, TValue>(this Dictionary<TKey, TValue> _dict, TValue _value) where TValue : Object
        {
            if(!_dict.ContainsValue(_value)){ return; }

            // Keys are collected first and removed after the loop, because removing from a
            // Dictionary while enumerating it throws.
            deletedAsset.Clear();
            foreach (var (key, value) in _dict)
            {
                if(value == _value)
                {
                    deletedAsset.Add(key);
                }
            }

            for (int i = 0; i < deletedAsset.Count; i++)
            {
                _dict.Remove((TKey)deletedAsset[i]);
            }
        }
        public static bool Is(this Type _type, Type _rhType)
        {
            // IsSubclassOf covers class inheritance only: typeof(Texture2D).Is(typeof(Texture)) is
            // true, but a type tested against an interface it implements gives false.
            return (_type == _rhType || _type.IsSubclassOf(_rhType));
        }
    }
}
