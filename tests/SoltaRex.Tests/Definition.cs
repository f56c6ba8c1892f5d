using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Xunit;

// The canvas tests share one display, and the plug-in is loaded once into the one component server.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SoltaRex.Tests
{
    /// <summary>
    /// A Grasshopper document with SoltaRex loaded, where a test places, types into, wires and solves
    /// components as a user would.
    /// </summary>
    public class Definition
    {
        public static readonly GH_AssemblyInfo Info;

        // A static constructor, so the plug-in is loaded before the first document is made.
        static Definition()
        {
            Info = Instances.ComponentServer.LoadAssembly(typeof(SCInfo).Assembly);
        }

        public GH_Document Document { get; } = new GH_Document();

        public T Add<T>(T obj) where T : IGH_DocumentObject
        {
            Document.AddObject(obj, false);
            return obj;
        }

        /// <summary>Typed-in (persistent) values of an input.</summary>
        public static void Type(IGH_Param input, params object[] values) =>
            input.GetType().GetMethod("SetPersistentData").Invoke(input, new object[] { values });

        /// <summary>A parameter holding one branch a row, {0}, {1}, ..., wired into the target.</summary>
        public Param_Number Numbers(IGH_Param target, params double[][] branches) =>
            Tree(new Param_Number(), target, branches.Select(b => b.Select(v => new GH_Number(v))));

        public Param_String Texts(IGH_Param target, params string[][] branches) =>
            Tree(new Param_String(), target, branches.Select(b => b.Select(v => new GH_String(v))));

        private P Tree<P, T>(P source, IGH_Param target, IEnumerable<IEnumerable<T>> branches)
            where P : GH_PersistentParam<T> where T : class, IGH_Goo
        {
            Add(source);
            int path = 0;
            foreach (var branch in branches) source.PersistentData.AppendRange(branch, new GH_Path(path++));
            target.AddSource(source);
            return source;
        }

        public void Solve() => Document.NewSolution(false);

        public static IGH_Goo[] Out(IGH_Param output) => output.VolatileData.AllData(true).ToArray();

        public static T Single<T>(IGH_Component component, int output = 0) => (T)(object)Out(component.Params.Output[output]).Single();

        public static Dictionary<string, object> Props(IGH_Component component) => Single<PlotlyTrace>(component).Props;

        public static IList<string> Errors(GH_ActiveObject obj) => obj.RuntimeMessages(GH_RuntimeMessageLevel.Error);
        public static IList<string> Warnings(GH_ActiveObject obj) => obj.RuntimeMessages(GH_RuntimeMessageLevel.Warning);

        /// <summary>JSON text of a value; expected JSON is written with ' for ".</summary>
        public static string Json(object value) => JsonConvert.SerializeObject(value);
        public static string J(string text) => text.Replace('\'', '"');
    }
}
