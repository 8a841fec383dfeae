/*
 * Keeps one static pool of lists for each element type, so callers borrow a list with Get and
 * return it with Release instead of allocating a new one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace I2.CSS
{
	static public class ListPool<T>
	{
		// Object pool to avoid allocations.
		static readonly ObjectPool<List<T>> s_ListPool = new ObjectPool<List<T>>(null, Clear);

		static void Clear (List<T> l) { l.Clear(); }

        static public List<T> Get()
        {
            return s_ListPool.Get();
        }

        static public void  Release(List<T> toRelease) { s_ListPool.Release(toRelease); }
	}
}
