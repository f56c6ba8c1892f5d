/*
 * Builds a Plotly pie trace from a required list of slice values, with optional labels and a donut
 * toggle. Labels are attached only when some are supplied, and the hole key is added only when the
 * toggle is on. Output is one PlotlyTrace wrapping the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using SoltaRex.Components.Params;
using SoltaRex.Properties;

namespace SoltaRex.Components.Plots
{
    public class GH_Pie : GH_Component
    {
        public GH_Pie()
            : base("Pie Chart", "Pie",
                  "Creates a Plotly pie chart trace.",
                  "SoltaRex", "Plots")
        { }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;
        protected override Bitmap Icon => Resources.Pie;
        public override Guid ComponentGuid => new Guid("ACCDD4C6-FAB0-4428-979A-8969DE5DE18B");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Values", "V", "Slice values.", GH_ParamAccess.list);
            pManager.AddTextParameter("Labels", "L", "Slice labels.", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Hole", "H", "Show as donut chart.", GH_ParamAccess.item, false);

            pManager[1].Optional = true;
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_PlotlyTrace(), "Trace", "T", "Plotly pie trace.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<double> values = new List<double>();
            // If the values cannot be read, nothing is output and the optional inputs are not
            // read.
            if (!DA.GetDataList(0, values)) return;

            List<string> labels = new List<string>();
            bool hole = false;

            // Labels and the hole flag are read without checking the result; they stay as an empty
            // list and false when not supplied.
            DA.GetDataList(1, labels);
            DA.GetData(2, ref hole);

            Dictionary<string, object> t = new Dictionary<string, object>
            {
                ["type"]   = "pie",
                ["values"] = values
            };
            // Labels are passed as given, with no length check against values, and they pair with
            // slices by index.
            if (labels.Count > 0) t["labels"] = labels;
            // 0.4 is the fraction of the radius cut out of the centre; leaving the key out when
            // the toggle is off gives a full pie.
            if (hole) t["hole"] = 0.4;

            DA.SetData(0, new PlotlyTrace(t));
        }
    }
}
