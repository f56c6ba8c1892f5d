// Stand-in for the Grasshopper SDK: components, their parameter registration and the data access that
// SolveInstance reads and writes through. One SolveInstance call a solution: item access reads the
// first item, list access the first branch, tree access the whole structure.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    public interface IGH_Component : IGH_DocumentObject
    {
        GH_ComponentParamServer Params { get; }
    }

    public interface IGH_VariableParameterComponent
    {
        bool CanInsertParameter(GH_ParameterSide side, int index);
        bool CanRemoveParameter(GH_ParameterSide side, int index);
        IGH_Param CreateParameter(GH_ParameterSide side, int index);
        void VariableParameterMaintenance();
    }

    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);
        bool GetDataList<T>(int index, List<T> list);
        bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo;
        bool SetData(int index, object data);
        bool SetDataList(int index, IEnumerable data);
    }

    public class GH_ComponentParamServer
    {
        private readonly IGH_Component m_owner;

        internal GH_ComponentParamServer(IGH_Component owner) { m_owner = owner; }

        public List<IGH_Param> Input { get; } = new List<IGH_Param>();
        public List<IGH_Param> Output { get; } = new List<IGH_Param>();

        /// <summary>Inserts an input at the index, as the canvas's "+" does on a variable component.</summary>
        public bool RegisterInputParam(IGH_Param param, int index) => Register(Input, param, index);
        public bool RegisterOutputParam(IGH_Param param) => Register(Output, param, Output.Count);

        private bool Register(List<IGH_Param> list, IGH_Param param, int index)
        {
            ((GH_DocumentObject)param).m_parent = m_owner;
            list.Insert(index, param);
            return true;
        }
    }

    public abstract class GH_Component : GH_ActiveObject, IGH_Component
    {
        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory)
        {
            Params = new GH_ComponentParamServer(this);
            RegisterInputParams(new GH_InputParamManager(this));
            RegisterOutputParams(new GH_OutputParamManager(this));
        }

        public GH_ComponentParamServer Params { get; }

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);

        public override void CreateAttributes() => m_attributes = new GH_ComponentAttributes(this);

        internal override IEnumerable<IGH_Param> Inputs => Params.Input;
        internal override IEnumerable<IGH_Param> Outputs => Params.Output;

        internal override void ComputeData()
        {
            ClearRuntimeMessages();
            foreach (var output in Params.Output) output.ClearData();
            foreach (var input in Params.Input) input.CollectData();
            SolveInstance(new GH_DataAccess(this));
        }

        public abstract class GH_ParamManager
        {
            private readonly GH_Component m_owner;
            private readonly bool m_input;

            internal GH_ParamManager(GH_Component owner, bool input)
            {
                m_owner = owner;
                m_input = input;
            }

            public IGH_Param this[int index] => m_input ? m_owner.Params.Input[index] : m_owner.Params.Output[index];

            public int AddParameter(IGH_Param parameter, string name, string nickname, string description, GH_ParamAccess access)
            {
                parameter.Name = name;
                parameter.NickName = nickname;
                parameter.Description = description;
                parameter.Access = access;
                if (m_input)
                {
                    m_owner.Params.RegisterInputParam(parameter, m_owner.Params.Input.Count);
                    return m_owner.Params.Input.Count - 1;
                }
                m_owner.Params.RegisterOutputParam(parameter);
                return m_owner.Params.Output.Count - 1;
            }

            /// <summary>A registered default becomes the new input's persistent data.</summary>
            protected int Add<T>(GH_PersistentParam<T> parameter, string name, string nickname, string description,
                GH_ParamAccess access, params object[] defaults) where T : class, IGH_Goo
            {
                parameter.SetPersistentData(defaults);
                return AddParameter(parameter, name, nickname, description, access);
            }

            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(new Param_String(), name, nickname, description, access);
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(new Param_Number(), name, nickname, description, access);
            public int AddColourParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(new Param_Colour(), name, nickname, description, access);
        }

        public class GH_InputParamManager : GH_ParamManager
        {
            internal GH_InputParamManager(GH_Component owner) : base(owner, true) { }

            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access, string @default) =>
                Add(new Param_String(), name, nickname, description, access, @default);
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double @default) =>
                Add(new Param_Number(), name, nickname, description, access, @default);
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, int @default) =>
                Add(new Param_Integer(), name, nickname, description, access, @default);
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool @default) =>
                Add(new Param_Boolean(), name, nickname, description, access, @default);
        }

        public class GH_OutputParamManager : GH_ParamManager
        {
            internal GH_OutputParamManager(GH_Component owner) : base(owner, false) { }
        }
    }

    internal class GH_DataAccess : IGH_DataAccess
    {
        private readonly GH_Component m_component;

        internal GH_DataAccess(GH_Component component) { m_component = component; }

        public bool GetData<T>(int index, ref T destination)
        {
            var item = m_component.Params.Input[index].VolatileData.AllData(true).FirstOrDefault();
            return item != null && Convert(item, ref destination);
        }

        public bool GetDataList<T>(int index, List<T> list)
        {
            var data = m_component.Params.Input[index].VolatileData;
            if (data.PathCount == 0) return false;
            foreach (IGH_Goo item in data.get_Branch(0))
            {
                if (item == null) continue;
                T value = default;
                if (!Convert(item, ref value)) return false;
                list.Add(value);
            }
            return true;
        }

        public bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo
        {
            tree = m_component.Params.Input[index].VolatileData as GH_Structure<T>;
            return tree != null;
        }

        public bool SetData(int index, object data) => SetDataList(index, new[] { data });

        public bool SetDataList(int index, IEnumerable data)
        {
            m_component.Params.Output[index].AddVolatileDataList(new GH_Path(0), data);
            return true;
        }

        private static bool Convert<T>(IGH_Goo item, ref T destination)
        {
            if (item is T same)
            {
                destination = same;
                return true;
            }
            return item.CastTo(ref destination);
        }
    }
}
