/*
 * Combines a list of Plotly traces, an optional layout and a download-image format into one
 * PlotlyFigure on the single output. Traces are required. The layout falls back to a new
 * PlotlyLayout and the format falls back to png. The chosen format is stored in the figure's
 * Config, where the modebar download button reads it.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using SoltaRex.Components.Params;
using System.Drawing;

namespace SoltaRex.Components.Figure
{
    public class GH_Figure : GH_Component
    {
        public GH_Figure()
          : base("Figure", "Figure", "Assembles Plotly traces and a layout into a figure.", "SoltaRex", "Figure")
        { }

        protected override Bitmap Icon => Properties.Resources.Figure;

        public override Guid ComponentGuid => new Guid("74f7ec40-3543-4e56-a030-d42900723a23");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new Param_PlotlyTrace(), "Traces", "T", "One or more Plotly traces.", GH_ParamAccess.list);
            pManager.AddParameter(new Param_PlotlyLayout(), "Layout", "L", "Optional layout settings.", GH_ParamAccess.item);
            pManager.AddTextParameter("Export Format", "Fmt",
                "Image format for the modebar download button: \"png\" (default) or \"svg\".",
                GH_ParamAccess.item, "png");
            // Layout and format are optional, so only a missing or empty trace list stops the
            // solve.
            pManager[1].Optional = true;
            pManager[2].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_PlotlyFigure(), "Figure", "F", "Plotly figure.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var traces = new List<PlotlyTrace>();
            // A failed read and an empty list are both treated as no input, and the method returns
            // before setting the output, so nothing reaches downstream.
            if (!DA.GetDataList(0, traces) || traces.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No traces provided.");
                return;
            }

            var layout = new PlotlyLayout();
            DA.GetData(1, ref layout);

            string imageFormat = "png";
            DA.GetData(2, ref imageFormat);
            // Normalizes before the check, so " SVG " becomes "svg" and passes; a null value is
            // treated as png.
            imageFormat = (imageFormat ?? "png").Trim().ToLowerInvariant();
            // Anything other than png or svg, for example "jpeg", raises a warning and falls back
            // to png instead of failing the solve.
            if (imageFormat != "png" && imageFormat != "svg")
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    $"Unknown export format \"{imageFormat}\". Using \"png\".");
                imageFormat = "png";
            }

            var fig = new PlotlyFigure(traces, layout);
            // Sets Config to a dictionary whose only key is toImageButtonOptions, carrying the
            // validated format.
            fig.Config = new Dictionary<string, object>
            {
                ["toImageButtonOptions"] = new Dictionary<string, object>
                {
                    ["format"] = imageFormat
                }
            };

            DA.SetData(0, fig);
        }
    }
}
