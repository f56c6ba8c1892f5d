/*
 * Builds a Plotly histogram trace from a required list of values and outputs it as a PlotlyTrace.
 * Bin count, bar color and normalization mode are optional. The keys nbinsx and histnorm are
 * written only for a non-default choice, so their absence leaves those settings to Plotly. Color
 * goes through PlotlyHelper.CreateMarker in the same way as the bar component.
 */
namespace SoltaRex.Components.Plots
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Grasshopper.Kernel;
    using SoltaRex.Components.Params;

    public class GH_Histogram : GH_Component
    {
        public GH_Histogram()
          : base("Histogram", "Histogram", "Creates a Plotly histogram trace.", "SoltaRex", "Plots")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override Bitmap Icon => Properties.Resources.Histogram;

        public override Guid ComponentGuid => new Guid("F0F021A9-23E1-4571-81A5-0C01D59380F7");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("X", "X", "Data values to bin.", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Bins", "B", "Number of bins (0 = auto).", GH_ParamAccess.item, 0);
            pManager.AddColourParameter("Color", "C", "Bar color.", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Norm", "Nm", "Normalization.", GH_ParamAccess.item, 0);
            // Index 3 is the Norm input. Its named values 0, 1 and 2 line up with the positions in
            // the normMapping table used in SolveInstance.
            var norm = (Grasshopper.Kernel.Parameters.Param_Integer)pManager[3];
            norm.AddNamedValue("Count", 0);
            norm.AddNamedValue("Probability", 1);
            norm.AddNamedValue("Density", 2);

            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_PlotlyTrace(), "Trace", "T", "Plotly histogram trace.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<double> x = new List<double>();
            if (!DA.GetDataList(0, x)) return;

            int bins = 0;
            Color color = Color.Empty;
            int norm = 0;

            DA.GetData(1, ref bins);
            DA.GetData(2, ref color);
            DA.GetData(3, ref norm);

            // Position 0 (Count) holds the empty string, which the whitespace check below filters
            // out, so no histnorm key is written for it.
            var normMapping = new[] { "", "probability", "density" };
            // The norm integer, this table and an empty fallback are handed to
            // PlotlyHelper.MapIndex. For example, norm 2 sits at the "density" position.
            var histnorm = PlotlyHelper.MapIndex(norm, normMapping, "");

            // When no color is supplied, color remains Color.Empty and is passed on as null.
            var marker = PlotlyHelper.CreateMarker(null, color == Color.Empty ? null : color);
            var d = new Dictionary<string, object>
            {
                ["type"] = "histogram",
                ["x"] = x
            };
            // A zero or negative bin count writes no nbinsx, so the default of 0 leaves the bin
            // count unset.
            if (bins > 0) d["nbinsx"] = bins;
            if (!string.IsNullOrWhiteSpace(histnorm)) d["histnorm"] = histnorm;
            d["marker"] = marker;

            DA.SetData(0, new PlotlyTrace(d));
        }
    }
}
