// The host's part, played over the Grasshopper stand-in: load SoltaRex, place a small definition from
// its tab, wire it, solve it, print the figure's JSON and show the canvas with the Viewer frame.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        var server = Instances.ComponentServer;
        var info = server.LoadAssembly(Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SoltaRex.dll")));
        Console.WriteLine($"Loaded {info.Name} {info.AssemblyVersion} on the tab \"{server.GetCategoryShortName("SoltaRex")}\"");

        var document = new GH_Document();
        IGH_DocumentObject Place(string name, float x, float y)
        {
            var proxy = server.ObjectProxies.First(p => p.Name == name && p.Exposure != GH_Exposure.hidden);
            var obj = server.EmitObject(proxy.ComponentGuid);
            obj.Attributes.Pivot = new PointF(x, y);
            document.AddObject(obj, false);
            return obj;
        }

        var scatter = (IGH_Component)Place("Scatter 2D", 20, 20);
        ((Param_Number)scatter.Params.Input[0]).SetPersistentData(1.0, 2.0, 3.0, 4.0, 5.0);
        ((Param_Number)scatter.Params.Input[1]).SetPersistentData(2.0, 3.5, 3.0, 5.5, 7.0);
        ((Param_String)scatter.Params.Input[2]).SetPersistentData("Samples");
        var layout = (IGH_Component)Place("Layout", 20, 200);
        ((Param_String)layout.Params.Input[0]).SetPersistentData("SoltaRex example");
        ((Param_String)layout.Params.Input[1]).SetPersistentData("Time");
        ((Param_String)layout.Params.Input[2]).SetPersistentData("Value");
        var figure = (IGH_Component)Place("Figure", 240, 100);
        figure.Params.Input[0].AddSource(scatter.Params.Output[0]);
        figure.Params.Input[1].AddSource(layout.Params.Output[0]);
        var toJson = (IGH_Component)Place("To JSON", 480, 300);
        toJson.Params.Input[0].AddSource(figure.Params.Output[0]);
        var toHtml = (IGH_Component)Place("To HTML", 480, 360);
        toHtml.Params.Input[0].AddSource(figure.Params.Output[0]);
        ((Param_String)toHtml.Params.Input[1]).SetPersistentData(args.Length > 0 ? Path.GetFullPath(args[0]) : "");
        var viewer = (IGH_Param)Place("Viewer", 740, 20);
        viewer.AddSource(figure.Params.Output[0]);

        document.NewSolution(false);
        Console.WriteLine(toJson.Params.Output[0].VolatileData.AllData(true).FirstOrDefault());
        foreach (var obj in document.Objects.OfType<GH_ActiveObject>())
            foreach (var level in new[] { GH_RuntimeMessageLevel.Warning, GH_RuntimeMessageLevel.Error })
                foreach (var message in obj.RuntimeMessages(level))
                    Console.WriteLine($"{obj.NickName} {level}: {message}");
        if (args.Length > 0) Console.WriteLine("Wrote " + Path.GetFullPath(args[0]));

        var form = new Form { Text = "SoltaRex", ClientSize = new Size(1260, 450) };
        form.Controls.Add(new GH_Canvas { Dock = DockStyle.Fill, Document = document });
        Application.Run(form);
    }
}
