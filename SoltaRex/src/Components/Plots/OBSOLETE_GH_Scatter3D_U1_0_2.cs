/*
 * Builds a 3D Plotly scatter trace dictionary from three equal-length coordinate lists. It also
 * takes a mode selector, a marker size, an optional colour and a legend name. SolveInstance checks
 * the lengths, picks the mode string locally, and writes the marker colour only when a colour
 * input arrived. Its hidden exposure keeps the component off the toolbar.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using SoltaRex.Components.Params;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace SoltaRex.Components.Plots
{
    public class OBSOLETE_GH_Scatter3D_U1_0_2 : GH_Component
    {
        public OBSOLETE_GH_Scatter3D_U1_0_2() : base("Scatter 3D", "Scatter3D", "Creates a 3D Plotly scatter trace.", "SoltaRex", "Plots") { }
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override Bitmap Icon => Properties.Resources.Scatter3D;
        public override Guid ComponentGuid => new Guid("5C0F9CE8-1E78-4B14-9A82-2E5130AD6286");

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("X", "X", "X values.", GH_ParamAccess.list);
            pManager.AddNumberParameter("Y", "Y", "Y values.", GH_ParamAccess.list);
            pManager.AddNumberParameter("Z", "Z", "Z values.", GH_ParamAccess.list);
            pManager.AddTextParameter("Name", "N", "Trace name shown in legend.", GH_ParamAccess.item, "");
            pManager.AddIntegerParameter("Mode", "M", "Drawing mode.", GH_ParamAccess.item, 0);
            pManager.AddColourParameter("Color", "C", "Marker/line color.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Size", "S", "Marker size in pixels.", GH_ParamAccess.item, 4.0);

            // Index 4 is the Mode input; its three named values line up with the modes array used
            // in SolveInstance.
            var mode = (Param_Integer)pManager[4];
            mode.AddNamedValue("Markers", 0);
            mode.AddNamedValue("Lines", 1);
            mode.AddNamedValue("Lines + Markers", 2);

            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;
            pManager[6].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_PlotlyTrace(), "Trace", "T", "Plotly 3D scatter trace.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var x = new List<double>();
            var y = new List<double>();
            var z = new List<double>();
            // All three lists are required, and a missing one ends the solve without a message.
            if (!DA.GetDataList(0, x) || !DA.GetDataList(1, y) || !DA.GetDataList(2, z)) return;
            // Comparing X against both Y and Z is enough to guarantee that all three lengths are
            // equal.
            if (x.Count != y.Count || x.Count != z.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "X, Y and Z lists must have the same length.");
                return;
            }

            string name = "";
            int modeIndex = 0;
            Color color = Color.Empty;
            double size = 4;

            DA.GetData(3, ref name);
            DA.GetData(4, ref modeIndex);
            // The GetData result, not a comparison with Color.Empty, decides whether a colour is
            // written.
            bool hasColor = DA.GetData(5, ref color);
            DA.GetData(6, ref size);

            var modes = new[] { "markers", "lines", "lines+markers" };
            // Out-of-range indexes fall back to markers: -1 or 3 give "markers", while 2 gives
            // "lines+markers".
            string mode = (modeIndex >= 0 && modeIndex < modes.Length) ? modes[modeIndex] : "markers";

            var marker = new Dictionary<string, object> { ["size"] = size };
            if (hasColor)
                marker["color"] = $"rgb({color.R},{color.G},{color.B})";

            var trace = new Dictionary<string, object>
            {
                ["type"] = "scatter3d",
                ["x"] = x,
                ["y"] = y,
                ["z"] = z,
                ["mode"] = mode,
                ["marker"] = marker
            };
            // Blank or whitespace names are omitted, so the trace then has no name key at all.
            if (!string.IsNullOrWhiteSpace(name))
                trace["name"] = name;

            DA.SetData(0, new PlotlyTrace(trace));
        }
    }
}
