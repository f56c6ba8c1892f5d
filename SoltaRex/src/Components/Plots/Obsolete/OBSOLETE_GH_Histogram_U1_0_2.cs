/*
 * Builds a single Plotly histogram trace from a list of values, with an optional name, bin count,
 * bar color and normalization. Inputs are read over their defaults and then copied into a
 * dictionary keyed by Plotly trace attribute names. Optional keys are added only when they carry a
 * choice, and the dictionary is wrapped in a PlotlyTrace.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using System.Drawing;
using SoltaRex.Components.Params;
using Color = System.Drawing.Color;
using static SoltaRex.PlotlyHelper;

namespace SoltaRex.Components.Plots.Obsolete
{
    public class OBSOLETE_GH_Histogram_U1_0_2 : GH_Component
    {
        public OBSOLETE_GH_Histogram_U1_0_2()
          : base("Histogram", "Histogram", "Creates a Plotly histogram trace.", "SoltaRex", "Plots")
        { }

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.Histogram;

        public override Guid ComponentGuid => new Guid("B7F19D30-C0AB-4E0A-AD14-291549FF8995");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("X", "X", "Data values to bin.", GH_ParamAccess.list);
            pManager.AddTextParameter("Name", "N", "Trace name shown in legend.", GH_ParamAccess.item, "");
            pManager.AddIntegerParameter("Bins", "B", "Number of bins (0 = auto).", GH_ParamAccess.item, 0);
            pManager.AddColourParameter("Color", "C", "Bar color.", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Norm", "Nm", "Normalization.", GH_ParamAccess.item, 0);

            // The named values let the Norm input show Count, Probability and Density while
            // passing 0, 1 or 2.
            var normParam = (Param_Integer)pManager[4];
            normParam.AddNamedValue("Count", 0);
            normParam.AddNamedValue("Probability", 1);
            normParam.AddNamedValue("Density", 2);

            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_PlotlyTrace(), "Trace", "T", "Plotly histogram trace.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var x = new List<double>();
            // Without X data the solve returns before any output is set.
            if (!DA.GetDataList(0, x)) return;

            string name = "";
            int bins = 0;
            Color color = Color.Empty;
            int normIndex = 0;
            DA.GetData(1, ref name);
            DA.GetData(2, ref bins);
            DA.GetData(3, ref color);
            DA.GetData(4, ref normIndex);

            // Positions in this array match the Norm named values. Index 0 maps to an empty
            // string, so Count adds no histnorm key, while index 1 gives "probability".
            var normVals = new[] { "", "probability", "density" };
            string norm = MapIndex(normIndex, normVals, "");

            // Color.Empty stands for an unconnected color input and is passed to CreateMarker as
            // null.
            var marker = CreateMarker(null, color == Color.Empty ? null : color);

            var data = new Dictionary<string, object>
            {
                ["type"] = "histogram",
                ["x"] = x
            };
            // Only a positive bin count sets nbinsx; 0 or a negative value leaves the binning to
            // Plotly.
            if (bins > 0) data["nbinsx"] = bins;
            if (!string.IsNullOrWhiteSpace(norm)) data["histnorm"] = norm;
            data["marker"] = marker;

            ApplyName(data, name);
            DA.SetData(0, new PlotlyTrace(data));
        }
    }
}
