// Stand-in for the maker's DwrUtility library (not available): key/value pair classes and the cache list base class.
using System.Collections.Generic;

namespace DwrUtility
{
    public class KeyValue
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    public class KeyValue<TKey, TValue>
    {
        public TKey Key { get; set; }
        public TValue Value { get; set; }
    }

    public abstract class CacheList<T>
    {
        protected CacheList(string name)
        {
            Name = name;
        }

        protected string Name { get; }

        public abstract List<T> GetData();
    }
}
