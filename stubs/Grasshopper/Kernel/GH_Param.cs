// Stand-in for the Grasshopper SDK: parameters, their wires and their data. Data of another type is
// cast into the parameter's goo type through the goo's CastFrom, first of the item itself, then of
// the value it carries; what neither takes is dropped with an error.
using System;
using System.Collections;
using System.Collections.Generic;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    public enum GH_ParamWireDisplay { @default, faint, hidden }

    public interface IGH_Param : IGH_DocumentObject
    {
        GH_ParamAccess Access { get; set; }
        bool Optional { get; set; }
        GH_ParamWireDisplay WireDisplay { get; set; }
        IList<IGH_Param> Sources { get; }
        IList<IGH_Param> Recipients { get; }
        int SourceCount { get; }
        IGH_Structure VolatileData { get; }
        void AddSource(IGH_Param source);
        void RemoveSource(IGH_Param source);
        void ReplaceSource(IGH_Param oldSource, IGH_Param newSource);
        void AddVolatileDataList(GH_Path path, IEnumerable list);
        void ClearData();
        void CollectData();
    }

    public abstract class GH_Param<T> : GH_ActiveObject, IGH_Param where T : class, IGH_Goo
    {
        protected readonly GH_Structure<T> m_data = new GH_Structure<T>();

        protected GH_Param(string name, string nickname, string description, string category, string subCategory, GH_ParamAccess access)
            : base(name, nickname, description, category, subCategory)
        {
            Access = access;
        }

        public GH_ParamAccess Access { get; set; }
        public bool Optional { get; set; }
        public GH_ParamWireDisplay WireDisplay { get; set; }
        public IList<IGH_Param> Sources { get; } = new List<IGH_Param>();
        public IList<IGH_Param> Recipients { get; } = new List<IGH_Param>();
        public int SourceCount => Sources.Count;
        public GH_Structure<T> VolatileData => m_data;
        IGH_Structure IGH_Param.VolatileData => m_data;

        internal override IEnumerable<IGH_Param> Inputs => new IGH_Param[] { this };
        internal override IEnumerable<IGH_Param> Outputs => new IGH_Param[] { this };

        public void AddSource(IGH_Param source)
        {
            Sources.Add(source);
            source.Recipients.Add(this);
        }

        public void RemoveSource(IGH_Param source)
        {
            Sources.Remove(source);
            source.Recipients.Remove(this);
        }

        /// <summary>Swaps one wire for another in the same place, so the order of the sources stays.</summary>
        public void ReplaceSource(IGH_Param oldSource, IGH_Param newSource)
        {
            int index = Sources.IndexOf(oldSource);
            RemoveSource(oldSource);
            Sources.Insert(index, newSource);
            newSource.Recipients.Add(this);
        }

        protected virtual T InstantiateT() => (T)Activator.CreateInstance(typeof(T));

        protected bool Cast(object data, out T target)
        {
            target = data as T;
            if (target != null) return true;
            target = InstantiateT();
            if (target.CastFrom(data) || (data is IGH_Goo goo && target.CastFrom(goo.ScriptVariable()))) return true;
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                $"Data conversion failed from {(data as IGH_Goo)?.TypeName ?? data.GetType().Name} to {target.TypeName}");
            return false;
        }

        public void AddVolatileDataList(GH_Path path, IEnumerable list)
        {
            var branch = m_data.EnsurePath(path);
            foreach (var item in list)
            {
                if (item == null) branch.Add(null);
                else if (Cast(item, out var value)) branch.Add(value);
            }
        }

        public void ClearData() => m_data.Clear();

        /// <summary>Takes the data of every source, in wire order.</summary>
        public virtual void CollectData()
        {
            // Data is stored as collected. This stub has no flatten, graft, reverse or simplify
            // settings, which Grasshopper's parameters apply to collected data.
            m_data.Clear();
            foreach (var source in Sources)
            {
                var data = source.VolatileData;
                for (int i = 0; i < data.PathCount; i++)
                    AddVolatileDataList(data.Paths[i], data.get_Branch(i));
            }
        }

        internal override void ComputeData()
        {
            ClearRuntimeMessages();
            CollectData();
        }
    }

    /// <summary>A parameter that keeps data of its own (typed in or internalised), used when no wire feeds it.</summary>
    public abstract class GH_PersistentParam<T> : GH_Param<T> where T : class, IGH_Goo
    {
        protected GH_PersistentParam(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory, GH_ParamAccess.item) { }

        public GH_Structure<T> PersistentData { get; } = new GH_Structure<T>();

        public void SetPersistentData(params object[] values)
        {
            PersistentData.Clear();
            foreach (var value in values)
                if (Cast(value, out var item)) PersistentData.Append(item, new GH_Path(0));
        }

        public override void CollectData()
        {
            if (SourceCount > 0)
            {
                base.CollectData();
                return;
            }
            m_data.Clear();
            for (int i = 0; i < PersistentData.PathCount; i++)
                m_data.AppendRange(PersistentData.Branches[i], PersistentData.Paths[i]);
        }

        /// <summary>
        /// Both prompts just cancel and need no override here. In Grasshopper's GH_PersistentParam
        /// they are abstract, so every derived parameter must implement them.
        /// </summary>
        protected virtual GH_GetterResult Prompt_Singular(ref T value) => GH_GetterResult.cancel;
        protected virtual GH_GetterResult Prompt_Plural(ref List<T> values) => GH_GetterResult.cancel;
    }
}
