using System;
using System.Collections.Generic;

namespace ZalraFen
{
    /// <summary>
    /// A serializable bag of named values, the base of the saved data of each object.
    /// </summary>
    [Serializable]
    public class DataObject
    {
        private Dictionary<string, object> objects = new Dictionary<string, object>();

        public void SetObject(string key, object value)
        {
            objects[key] = value;
        }

        public T GetObject<T>(string key)
        {
            return (T)objects[key];
        }
    }
}
