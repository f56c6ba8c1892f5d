// Stand-in for the Grasshopper SDK: the primitive parameters that components register.
using System;
using System.Collections.Generic;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Parameters
{
    /// <summary>
    /// Grasshopper's Param_Number also has AngleParameter and UseDegrees for angle inputs; this
    /// stub has neither.
    /// </summary>
    public class Param_Number : GH_PersistentParam<GH_Number>
    {
        public Param_Number() : base("Number", "Num", "Contains a collection of floating point numbers", "Params", "Primitive") { }
        public override Guid ComponentGuid => new Guid("d95ad466-77d3-4b06-bbac-4efb5fd179d7");
    }

    public class Param_Integer : GH_PersistentParam<GH_Integer>
    {
        // Named values are the choices the input's menu offers, by name.
        private readonly Dictionary<string, int> m_namedValues = new Dictionary<string, int>();

        public Param_Integer() : base("Integer", "Int", "Contains a collection of integer numbers", "Params", "Primitive") { }
        public override Guid ComponentGuid => new Guid("74797e4f-0837-4b2c-a183-b8b2ccdf9444");

        /// <summary>
        /// Only recorded: nothing here reads the names, so they add no menu entries.
        /// </summary>
        public void AddNamedValue(string name, int value) => m_namedValues[name] = value;
    }

    public class Param_String : GH_PersistentParam<GH_String>
    {
        public Param_String() : base("Text", "Txt", "Contains a collection of text fragments", "Params", "Primitive") { }
        public override Guid ComponentGuid => new Guid("ec9194d3-6f5d-4591-9116-d595f57483ae");
    }

    public class Param_Boolean : GH_PersistentParam<GH_Boolean>
    {
        public Param_Boolean() : base("Boolean", "Bool", "Contains a collection of boolean values", "Params", "Primitive") { }
        public override Guid ComponentGuid => new Guid("7f7773c4-86de-443e-89d8-10c83007c5db");
    }

    public class Param_Colour : GH_PersistentParam<GH_Colour>
    {
        public Param_Colour() : base("Colour", "Col", "Contains a collection of RGB colours", "Params", "Primitive") { }
        public override Guid ComponentGuid => new Guid("d41397ba-b7a1-4ed3-b90f-aecfa8890f0c");
    }
}
