/*
 * Two-level map from T1 then T2 to T3: the indexer adds an empty inner dictionary on first access,
 * so d[a][b] = v needs no setup, while ContainsKey(a, b) never adds one.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
     public new Dictionary<T2, T3> this[T1 key]
     {
         get {
             if (!ContainsKey(key))
                 Add(key, new Dictionary<T2, T3>());
             Dictionary<T2, T3> inner;
             TryGetValue(key, out inner);
             return inner;
         }
     }

     public bool ContainsKey(T1 key1, T2 key2)
     {
         Dictionary<T2, T3> inner;
         TryGetValue(key1, out inner);

         if (inner == null)
             return false;

         return inner.ContainsKey(key2);
     }
}
