// Stand-in for the GH_IO serialisation library that ships with Grasshopper: named values written to a
// chunk and read back from it.
using System.Collections.Generic;

namespace GH_IO.Serialization
{
    public interface GH_IWriter
    {
        void SetString(string itemName, string itemValue);
    }

    public interface GH_IReader
    {
        /// <summary>Null when the chunk holds no item of that name.</summary>
        string GetString(string itemName);
    }

    public class GH_LooseChunk : GH_IWriter, GH_IReader
    {
        private readonly Dictionary<string, string> m_items = new Dictionary<string, string>();

        public void SetString(string itemName, string itemValue) => m_items[itemName] = itemValue;
        public string GetString(string itemName) => m_items.TryGetValue(itemName, out var value) ? value : null;
    }
}
