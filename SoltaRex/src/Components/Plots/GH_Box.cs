/*
 * Builds a Plotly box trace from a required list of Y values and outputs it as a PlotlyTrace.
 * Name, fill color and a show-points toggle are optional. Unlike the bar and histogram components,
 * this one writes the marker color and the name into the dictionary itself rather than through
 * PlotlyHelper.
 */
namespace SoltaRex.Components.Plots
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Grasshopper.Kernel;
    using SoltaRex.Components.Params;

    public class GH_Box : GH_Component
    {
        public GH_Box()
          : base("Box Plot", "Box", "Creates a Plotly box plot trace.", "SoltaRex", "Plots")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override Bitmap Icon => Properties.Resources.Box;

        public override Guid ComponentGuid => new Guid("239FB6FF-C66F-45FF-AE43-6C72DC60E21D");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Y", "Y", "Data values for the box plot.", GH_ParamAccess.list);
            pManager.AddTextParameter("Name", "N", "Trace name / box label.", GH_ParamAccess.item, "");
            pManager.AddColourParameter("Color", "C", "Box fill color.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Points", "P", "Show all underlying data points.", GH_ParamAccess.item, false);

            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_PlotlyTrace(), "Trace", "T", "Plotly box trace.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<double> y = new List<double>();
            // Without readable Y data, no trace is output.
            if (!DA.GetDataList(0, y)) return;

            string name = "";
            Color color = Color.Empty;
            bool points = false;

            DA.GetData(1, ref name);
            // The return value of GetData, not a comparison with Color.Empty, decides whether a
            // color was supplied.
            bool hasColor = DA.GetData(2, ref color);
            DA.GetData(3, ref points);

            var marker = new Dictionary<string, object>();
            if (hasColor)
            {
                // Alpha is dropped: a color with A=64, R=128, G=0, B=255 becomes "rgb(128,0,255)".
                // With no color, the marker stays an empty dictionary.
                marker["color"] = $"rgb({color.R},{color.G},{color.B})";
            }

            var d = new Dictionary<string, object>
            {
                ["type"] = "box",
                ["y"] = y,
                ["boxpoints"] = points ? "all" : false,
                ["marker"] = marker
            };

            // An empty or whitespace name, including the default "", leaves the name key out
            // entirely.
            if (!string.IsNullOrWhiteSpace(name))
            {
                d["name"] = name;
            }

            DA.SetData(0, new PlotlyTrace(d));
        }
    }
}
