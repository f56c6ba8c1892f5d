/*
 * Builds a Plotly pie trace from slice values, with optional labels, a legend name and a donut
 * flag. SolveInstance reads the four inputs by their registration index, puts the type and values
 * into a dictionary, adds keys only for the options that are set, applies the name through the
 * shared helper and outputs the result as one PlotlyTrace.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using System.Drawing;
using SoltaRex.Components.Params;
using static SoltaRex.PlotlyHelper;

namespace SoltaRex.Components.Plots.Obsolete
{
    /// <summary>
    /// Hidden for compatibility with existing files; it still builds a working pie trace.
    /// </summary>
    public class OBSOLETE_GH_Pie_U1_0_2 : GH_Component
    {
        public OBSOLETE_GH_Pie_U1_0_2()
          : base("Pie Chart", "Pie", "Creates a Plotly pie chart trace.", "SoltaRex", "Plots")
        { }

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.Pie;

        /// <summary>
        /// This GUID ties saved definitions to this class, so changing it orphans existing
        /// instances.
        /// </summary>
        public override Guid ComponentGuid => new Guid("53D9243D-7256-4B9F-9371-BA347F40D895");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Values", "V", "Slice values.", GH_ParamAccess.list);
            pManager.AddTextParameter("Labels", "L", "Slice labels.", GH_ParamAccess.list);
            pManager.AddTextParameter("Name", "N", "Trace name shown in legend.", GH_ParamAccess.item, "");
            pManager.AddBooleanParameter("Hole", "H", "Show as donut chart.", GH_ParamAccess.item, false);
            // Values, at index 0, stays required; the other inputs fall back to their registered
            // defaults when unconnected.
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_PlotlyTrace(), "Trace", "T", "Plotly pie trace.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var values = new List<double>();
            // Without values the output stays empty and no runtime message is added.
            if (!DA.GetDataList(0, values)) return;

            var labels = new List<string>();
            string name = "";
            bool hole = false;
            // The return values of these reads are ignored, so an unconnected input keeps the
            // default set above: labels stay empty, the name stays blank and hole stays false.
            DA.GetDataList(1, labels);
            DA.GetData(2, ref name);
            DA.GetData(3, ref hole);

            var data = new Dictionary<string, object>
            {
                ["type"] = "pie",
                ["values"] = values
            };
            // Labels are sent only when given; their count is never checked against the number of
            // values.
            if (labels.Count > 0) data["labels"] = labels;
            // A fixed hole fraction of 0.4 turns the pie into a donut; the input offers no size
            // control.
            if (hole) data["hole"] = 0.4;

            ApplyName(data, name);

            DA.SetData(0, new PlotlyTrace(data));
        }
    }
}
