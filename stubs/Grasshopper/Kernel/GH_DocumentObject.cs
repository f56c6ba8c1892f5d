// Stand-in for the Grasshopper SDK: the document objects (everything that sits on the canvas) and the
// active objects among them, which solve and carry runtime messages. Plain, for SoltaRex and its tests.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Grasshopper.Kernel
{
    /// <summary>
    /// Grasshopper's enum also has levels past quarternary, such as quinary; this stub stops at
    /// quarternary.
    /// </summary>
    public enum GH_Exposure { hidden = -1, primary = 2, secondary = 4, tertiary = 8, quarternary = 16 }
    /// <summary>
    /// Only Warning and Error exist here. Grasshopper also has Remark and Blank, so remarks cannot
    /// be raised or read back through RuntimeMessages in this stub.
    /// </summary>
    public enum GH_RuntimeMessageLevel { Warning, Error }
    public enum GH_ParamAccess { item, list, tree }
    public enum GH_ParameterSide { Input, Output }
    /// <summary>
    /// Only cancel exists here; Grasshopper's enum also has success, which prompts return when they
    /// succeed.
    /// </summary>
    public enum GH_GetterResult { cancel }

    public interface IGH_DocumentObject
    {
        Guid ComponentGuid { get; }
        string Name { get; set; }
        string NickName { get; set; }
        string Description { get; set; }
        string Category { get; set; }
        GH_Exposure Exposure { get; }
        Bitmap Icon_24x24 { get; }
        IGH_Attributes Attributes { get; }
        GH_Document OnPingDocument();
        void AddedToDocument(GH_Document document);
        void RemovedFromDocument(GH_Document document);
    }

    public abstract class GH_DocumentObject : IGH_DocumentObject
    {
        internal GH_Document m_document;
        // The component a parameter is registered with; null for objects placed on the canvas.
        internal IGH_DocumentObject m_parent;
        protected IGH_Attributes m_attributes;

        protected GH_DocumentObject(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name;
            NickName = nickname;
            Description = description;
            Category = category;
            SubCategory = subCategory;
        }

        public abstract Guid ComponentGuid { get; }
        public string Name { get; set; }
        public string NickName { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string SubCategory { get; set; }
        public virtual GH_Exposure Exposure => GH_Exposure.primary;
        protected virtual Bitmap Icon => null;
        public Bitmap Icon_24x24 => Icon;

        public IGH_Attributes Attributes
        {
            get
            {
                if (m_attributes == null) CreateAttributes();
                return m_attributes;
            }
        }

        public virtual void CreateAttributes() => m_attributes = new GH_Attributes<IGH_DocumentObject>(this);

        internal IGH_DocumentObject TopLevelObject => m_parent ?? this;

        public GH_Document OnPingDocument() => m_document ?? m_parent?.OnPingDocument();
        public virtual void AddedToDocument(GH_Document document) { }
        public virtual void RemovedFromDocument(GH_Document document) { }
    }

    /// <summary>An object that takes part in a solution: it collects its inputs and computes.</summary>
    public abstract class GH_ActiveObject : GH_DocumentObject
    {
        private readonly List<KeyValuePair<GH_RuntimeMessageLevel, string>> m_messages =
            new List<KeyValuePair<GH_RuntimeMessageLevel, string>>();

        protected GH_ActiveObject(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory) { }

        public bool Locked { get; set; }

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text) =>
            m_messages.Add(new KeyValuePair<GH_RuntimeMessageLevel, string>(level, text));

        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level) =>
            m_messages.Where(m => m.Key == level).Select(m => m.Value).ToList();

        public void ClearRuntimeMessages() => m_messages.Clear();

        internal abstract IEnumerable<IGH_Param> Inputs { get; }
        internal abstract IEnumerable<IGH_Param> Outputs { get; }
        internal abstract void ComputeData();
    }
}
