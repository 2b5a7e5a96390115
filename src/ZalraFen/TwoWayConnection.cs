using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalraFen
{
    [Serializable]
    public class Connection<T1, T2>
    {
        public T1 t1;
        public T2 t2;
    }

    /// <summary>
    /// A serializable list of pairs, looked up from the second side.
    /// </summary>
    [Serializable]
    public class TwoWayConnection<T1, T2> : IEnumerable<Connection<T1, T2>> where T1 : class where T2 : class
    {
        public List<Connection<T1, T2>> connections = new List<Connection<T1, T2>>();

        public int Count => connections.Count;

        /// <summary>
        /// The T1 connected to t2, or null when there is none.
        /// </summary>
        public T1 this[T2 t2] => connections.Find(c => c.t2 == t2)?.t1;

        public IEnumerator<Connection<T1, T2>> GetEnumerator() => connections.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
