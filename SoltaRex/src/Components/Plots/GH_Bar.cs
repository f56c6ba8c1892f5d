/*
 * Builds a Plotly bar trace as a dictionary of keys from Grasshopper inputs and outputs it wrapped
 * in a PlotlyTrace. X and Y are required lists. Name, orientation and color are optional items,
 * and their defaults give an unnamed, vertical trace with no color set here. The color goes
 * through PlotlyHelper.CreateMarker and the name through PlotlyHelper.ApplyName.
 */
namespace SoltaRex.Components.Plots
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Grasshopper.Kernel;
    using Grasshopper.Kernel.Parameters;
    using SoltaRex.Components.Params;

    public class GH_Bar : GH_Component
    {
        public GH_Bar()
          : base("Bar", "Bar", "Creates a Plotly bar trace.", "SoltaRex", "Plots")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override Bitmap Icon => Properties.Resources.Bar;

        public override Guid ComponentGuid => new Guid("872D29C3-A5C9-4295-982F-F098A1B57332");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // X is a text input, so numeric categories arrive as strings and are passed on as
            // strings.
            pManager.AddTextParameter("X", "X", "Category labels or X values.", GH_ParamAccess.list);
            pManager.AddNumberParameter("Y", "Y", "Bar heights.", GH_ParamAccess.list);
            pManager.AddTextParameter("Name", "N", "Trace name shown in legend.", GH_ParamAccess.item, "");
            pManager.AddIntegerParameter("Orientation", "O", "Bar orientation.", GH_ParamAccess.item, 0);
            pManager.AddColourParameter("Color", "C", "Bar color.", GH_ParamAccess.item);

            // Index 3 is the Orientation input registered just above. Its named values give it a
            // Vertical/Horizontal dropdown that maps to 0 and 1.
            var orientation = (Param_Integer)pManager[3];
            orientation.AddNamedValue("Vertical", 0);
            orientation.AddNamedValue("Horizontal", 1);

            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_PlotlyTrace(), "Trace", "T", "Plotly bar trace.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<string> x = new List<string>();
            List<double> y = new List<double>();
            // If either required list cannot be read, the method returns without setting the Trace
            // output.
            if (!DA.GetDataList(0, x) || !DA.GetDataList(1, y)) return;

            string name = "";
            int orientation = 0;
            Color color = Color.Empty;

            DA.GetData(2, ref name);
            DA.GetData(3, ref orientation);
            DA.GetData(4, ref color);

            // Color.Empty stays in place when no color is supplied, and it is turned into null so
            // CreateMarker receives no color.
            var marker = PlotlyHelper.CreateMarker(null, color == Color.Empty ? null : color);
            var d = new Dictionary<string, object>
            {
                ["type"] = "bar",
                ["x"] = x,
                ["y"] = y,
                ["orientation"] = orientation == 1 ? "h" : "v",
                ["marker"] = marker
            };

            PlotlyHelper.ApplyName(d, name);
            DA.SetData(0, new PlotlyTrace(d));
        }
    }
}
