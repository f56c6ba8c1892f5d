/*
 * Builds a 2D Plotly scatter trace dictionary from paired X and Y lists. It also takes a named
 * mode selector, a marker size and colour, and a legend name. SolveInstance rejects unequal list
 * lengths and maps the mode index to a Plotly mode string. Marker and name handling are passed to
 * PlotlyHelper. The component is registered with hidden exposure, so it does not appear on the
 * toolbar.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using SoltaRex.Components.Params;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace SoltaRex.Components.Plots
{
    public class OBSOLETE_GH_Scatter2D_U1_0_2 : GH_Component
    {
        public OBSOLETE_GH_Scatter2D_U1_0_2() : base("Scatter 2D", "Scatter", "Creates a 2D Plotly scatter trace.", "SoltaRex", "Plots") { }
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override Bitmap Icon => Properties.Resources.Scatter2D;
        public override Guid ComponentGuid => new Guid("9f50d67b-4cb5-41fd-93c2-bea0260c851f");

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("X", "X", "X values.", GH_ParamAccess.list);
            pManager.AddNumberParameter("Y", "Y", "Y values.", GH_ParamAccess.list);
            pManager.AddTextParameter("Name", "N", "Trace name shown in legend.", GH_ParamAccess.item, "");
            pManager.AddIntegerParameter("Mode", "M", "Drawing mode.", GH_ParamAccess.item, 0);
            pManager.AddColourParameter("Color", "C", "Marker/line color.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Size", "S", "Marker size in pixels.", GH_ParamAccess.item, 8.0);

            // Index 3 is the Mode input registered above; its named values label 0 to 3 in the
            // same order as the modes array in SolveInstance.
            var mode = (Param_Integer)pManager[3];
            mode.AddNamedValue("Markers", 0);
            mode.AddNamedValue("Lines", 1);
            mode.AddNamedValue("Lines + Markers", 2);
            mode.AddNamedValue("Text", 3);

            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_PlotlyTrace(), "Trace", "T", "Plotly scatter trace.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var x = new List<double>();
            var y = new List<double>();
            // Both lists are required, and the short-circuit means Y is not read when X fails.
            if (!DA.GetDataList(0, x) || !DA.GetDataList(1, y)) return;
            // Points pair up by index, so a length mismatch is reported as an error instead of
            // being truncated.
            if (x.Count != y.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "X and Y lists must have the same length.");
                return;
            }

            string name = "";
            int modeIndex = 0;
            Color color = Color.Empty;
            double size = 8;

            DA.GetData(2, ref name);
            DA.GetData(3, ref modeIndex);
            DA.GetData(4, ref color);
            DA.GetData(5, ref size);

            var modes = new[] { "markers", "lines", "lines+markers", "text" };
            // The index is passed with "markers" as the fallback argument; the array order must
            // stay in step with the named values on the Mode input.
            string mode = PlotlyHelper.MapIndex(modeIndex, modes, "markers");
            // An unset colour is turned into null, so CreateMarker receives null instead of
            // Color.Empty when no colour arrived.
            var marker = PlotlyHelper.CreateMarker(size, color == Color.Empty ? null : color);

            var trace = new Dictionary<string, object>
            {
                ["type"] = "scatter",
                ["x"] = x,
                ["y"] = y,
                ["mode"] = mode,
                ["marker"] = marker
            };
            // The raw name, blank or not, is handed to PlotlyHelper.ApplyName, which decides how
            // it lands on the trace.
            PlotlyHelper.ApplyName(trace, name);
            DA.SetData(0, new PlotlyTrace(trace));
        }
    }
}
