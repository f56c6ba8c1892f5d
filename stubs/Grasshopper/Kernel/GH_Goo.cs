// Stand-in for the Grasshopper SDK: goo, the wrappers that all data on wires travels in, and the
// primitive ones. A primitive takes the plain .NET conversions of its value (text to number, number
// to text and so on), and colours from "r,g,b", "a,r,g,b", names and #hex.
using System.Drawing;
using GH_IO.Serialization;

namespace Grasshopper.Kernel.Types
{
    public interface IGH_Goo
    {
        bool IsValid { get; }
        string IsValidWhyNot { get; }
        string TypeName { get; }
        string TypeDescription { get; }
        IGH_Goo Duplicate();
        bool CastFrom(object source);
        bool CastTo<Q>(ref Q target);
        object ScriptVariable();
        bool Write(GH_IWriter writer);
        bool Read(GH_IReader reader);
    }

    public abstract class GH_Goo<T> : IGH_Goo
    {
        protected T m_value;

        /// <summary>
        /// Read-only in this stub; Grasshopper's GH_Goo&lt;T&gt;.Value also has a setter, so code
        /// that assigns Value compiles there but not here.
        /// </summary>
        public virtual T Value => m_value;

        public virtual bool IsValid => m_value != null;
        public virtual string IsValidWhyNot => IsValid ? string.Empty : "Invalid " + TypeName;
        public abstract string TypeName { get; }
        public abstract string TypeDescription { get; }
        public abstract IGH_Goo Duplicate();
        public virtual bool CastFrom(object source) => false;

        public virtual bool CastTo<Q>(ref Q target)
        {
            if (!(m_value is Q value)) return false;
            target = value;
            return true;
        }

        public virtual object ScriptVariable() => m_value;
        /// <summary>
        /// Write and Read store and restore nothing here, yet they report success. Grasshopper's
        /// primitive goo write their value, which is how internalised data is saved with a
        /// document.
        /// </summary>
        public virtual bool Write(GH_IWriter writer) => true;
        public virtual bool Read(GH_IReader reader) => true;
        public override string ToString() => m_value?.ToString() ?? "Null";
    }

    public class GH_Number : GH_Goo<double>
    {
        public GH_Number() { }
        public GH_Number(double value) { m_value = value; }
        public override string TypeName => "Number";
        public override string TypeDescription => "A double precision floating point number";
        public override IGH_Goo Duplicate() => new GH_Number(m_value);
        public override bool CastFrom(object source) => GH_Convert.ToPrimitive(source, ref m_value);
    }

    public class GH_Integer : GH_Goo<int>
    {
        public GH_Integer() { }
        public GH_Integer(int value) { m_value = value; }
        public override string TypeName => "Integer";
        public override string TypeDescription => "A 32-bit signed integer";
        public override IGH_Goo Duplicate() => new GH_Integer(m_value);
        public override bool CastFrom(object source) => GH_Convert.ToPrimitive(source, ref m_value);
    }

    public class GH_String : GH_Goo<string>
    {
        public GH_String() { }
        public GH_String(string value) { m_value = value; }
        public override string TypeName => "Text";
        public override string TypeDescription => "A piece of text";
        public override IGH_Goo Duplicate() => new GH_String(m_value);
        public override bool CastFrom(object source) => GH_Convert.ToPrimitive(source, ref m_value);
    }

    public class GH_Boolean : GH_Goo<bool>
    {
        public GH_Boolean() { }
        public GH_Boolean(bool value) { m_value = value; }
        public override string TypeName => "Boolean";
        public override string TypeDescription => "A true or false value";
        public override IGH_Goo Duplicate() => new GH_Boolean(m_value);
        public override bool CastFrom(object source) => GH_Convert.ToPrimitive(source, ref m_value);
    }

    public class GH_Colour : GH_Goo<Color>
    {
        public GH_Colour() { }
        public GH_Colour(Color value) { m_value = value; }
        public override string TypeName => "Colour";
        public override string TypeDescription => "An ARGB colour";
        public override IGH_Goo Duplicate() => new GH_Colour(m_value);
        public override bool CastFrom(object source) => GH_Convert.ToColor(source, ref m_value);
    }
}
