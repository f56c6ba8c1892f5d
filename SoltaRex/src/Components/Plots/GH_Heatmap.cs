/*
 * Reshapes a flat, row-major list of Z numbers into a nested matrix with the given row count and
 * wraps it in a PlotlyTrace as a heatmap trace, together with a colorscale and a scale-bar flag. Z
 * and Rows are read and checked first, so a bad shape reports an error and returns before the
 * optional inputs are read, leaving the output empty. The colorscale text goes through
 * PlotlyHelper.ResolveColorscale, which takes either a preset name or JSON stops such as those
 * built by the Colorscale Builder component.
 */
namespace SoltaRex.Components.Plots
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Grasshopper.Kernel;
    using SoltaRex.Components.Params;

    public class GH_Heatmap : GH_Component
    {
        public GH_Heatmap()
          : base("Heatmap", "Heatmap", "Creates a Plotly heatmap trace from a Z matrix.", "SoltaRex", "Plots")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        protected override Bitmap Icon => Properties.Resources.Heatmap;

        /// <summary>
        /// Grasshopper uses this GUID to find the component in saved definitions, so changing it
        /// breaks existing files that contain it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("008E7ED4-BE39-426F-BCCC-5C1AE6A5258B");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Z", "Z", "Z values as a flat list (row-major).", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Rows", "R", "Number of rows in the Z matrix.", GH_ParamAccess.item, 1);
            pManager.AddTextParameter("Name", "N", "Trace name shown in legend.", GH_ParamAccess.item, "");
            pManager.AddTextParameter("Colorscale", "CS", "Colorscale as a Plotly name (e.g. Viridis) or JSON stops like [[0,\"#000\"],[1,\"#fff\"]].", GH_ParamAccess.item, "Viridis");
            pManager.AddBooleanParameter("Show Scale", "SS", "Show color scale bar.", GH_ParamAccess.item, true);

            // These indices follow the registration order above: Rows, Name, Colorscale and Show
            // Scale are optional, while Z at index 0 stays required.
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // The output is the plugin's own trace parameter, so downstream components receive a
            // PlotlyTrace object rather than text.
            pManager.AddParameter(new Param_PlotlyTrace(), "Trace", "T", "Plotly heatmap trace.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<double> data = new List<double>();
            int rows = 0;

            // A missing Rows input uses its default of 1, giving a single-row matrix.
            if (!DA.GetDataList(0, data) || !DA.GetData(1, ref rows)) return;

            // rows <= 0 is checked first so the modulo never divides by zero; 12 values with 3
            // rows give 3 rows of 4 columns.
            if (rows <= 0 || data.Count % rows != 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Z count must be divisible by Rows.");
                return;
            }

            // The divisibility check above makes this division exact, for example 12 values and 3
            // rows give 4 columns.
            int cols = data.Count / rows;
            // Each inner list is one row, so z[r][c] holds the value at row r and column c.
            var z = new List<List<double>>();
            for (int r = 0; r < rows; r++)
            {
                var row = new List<double>();
                for (int c = 0; c < cols; c++)
                {
                    // Row-major: value (r, c) sits at r*cols + c, so with cols 4, row 1 column 2
                    // is index 6.
                    row.Add(data[r * cols + c]);
                }
                z.Add(row);
            }

            // These locals repeat the registered defaults and keep their values if a GetData call
            // below fails.
            string name = "";
            string colorscale = "Viridis";
            bool showScale = true;

            DA.GetData(2, ref name);
            DA.GetData(3, ref colorscale);
            DA.GetData(4, ref showScale);

            // Accepts a preset name or JSON stop text; the component is passed in so invalid JSON
            // is reported on it.
            var colorscaleValue = PlotlyHelper.ResolveColorscale(colorscale, this);
            
            // The keys are Plotly trace attribute names, and the colorscale is stored in whatever
            // form the helper returned.
            var d = new Dictionary<string, object>
            {
                ["type"] = "heatmap",
                ["z"] = z,
                ["colorscale"] = colorscaleValue,
                ["showscale"] = showScale
            };

            // The name key is added only for non-blank text, so the default empty name leaves it
            // out of the trace.
            if (!string.IsNullOrWhiteSpace(name))
            {
                d["name"] = name;
            }

            DA.SetData(0, new PlotlyTrace(d));
        }
    }
}
