// Stand-in for the Grasshopper SDK: data trees. Branches are kept in path order, as Grasshopper does.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Data
{
    /// <summary>
    /// Only CompareTo is given, which GH_Structure's SortedList uses. Equals and GetHashCode aren't
    /// overridden here, so Equals and hashing go by reference, unlike Grasshopper's GH_Path.
    /// </summary>
    public class GH_Path : System.IComparable<GH_Path>
    {
        private readonly int[] m_indices;

        public GH_Path(params int[] indices) { m_indices = indices; }

        public int CompareTo(GH_Path other)
        {
            for (int i = 0; i < m_indices.Length && i < other.m_indices.Length; i++)
                if (m_indices[i] != other.m_indices[i]) return m_indices[i].CompareTo(other.m_indices[i]);
            return m_indices.Length.CompareTo(other.m_indices.Length);
        }

        /// <summary>Printed as Grasshopper shows it, e.g. {0;1}.</summary>
        public override string ToString() => "{" + string.Join(";", m_indices) + "}";
    }

    public interface IGH_Structure
    {
        IList<GH_Path> Paths { get; }
        int PathCount { get; }
        IList get_Branch(int index);
        IEnumerable<IGH_Goo> AllData(bool skipNulls);
    }

    public class GH_Structure<T> : IGH_Structure where T : IGH_Goo
    {
        private readonly SortedList<GH_Path, List<T>> m_branches = new SortedList<GH_Path, List<T>>();

        public IList<GH_Path> Paths => m_branches.Keys;
        public IList<List<T>> Branches => m_branches.Values;
        public int PathCount => m_branches.Count;
        public IList get_Branch(int index) => m_branches.Values[index];

        public List<T> EnsurePath(GH_Path path)
        {
            if (!m_branches.TryGetValue(path, out var branch))
                m_branches.Add(path, branch = new List<T>());
            return branch;
        }

        public void Append(T data, GH_Path path) => EnsurePath(path).Add(data);
        public void AppendRange(IEnumerable<T> data, GH_Path path) => EnsurePath(path).AddRange(data);
        public void Clear() => m_branches.Clear();

        public IEnumerable<IGH_Goo> AllData(bool skipNulls) =>
            m_branches.Values.SelectMany(b => b).Where(item => !skipNulls || item != null).Cast<IGH_Goo>();
    }
}
