/*
 * Grasshopper component that renders a PlotlyFigure to an HTML string through its ToHtml method.
 * When a non-blank path is given, it also writes that string to disk. The HTML output is set only
 * after any write succeeds. A failed write reports the exception message as an error and leaves
 * the output empty.
 */
using System;
using System.Drawing;
using System.IO;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace SoltaRex.Components.Conversion
{
    public class GH_ToHtml : GH_Component
    {
        public GH_ToHtml() : base("To HTML", "ToHTML",
            "Exports a Plotly figure to a self-contained HTML file.",
            "SoltaRex", "Conversion")
        { }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.ToHtml;
        public override Guid ComponentGuid => new Guid("82c3f22a-c25b-4b52-a30f-307597999494");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(
                new Params.Param_PlotlyFigure(),
                "Figure", "F",
                "Plotly figure to export.",
                GH_ParamAccess.item);
            pManager.AddTextParameter(
                "Path", "P",
                "File path to write the HTML to (optional). If omitted, HTML is returned as a string.",
                GH_ParamAccess.item, "");
            // The path input is optional with an empty default, so with nothing connected the
            // component acts as a pure string converter.
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("HTML", "H", "Self-contained HTML string.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var figure = new PlotlyFigure();
            if (!DA.GetData(0, ref figure)) return;

            string filePath = "";
            // The return value is ignored, so a missing path keeps the empty string and the file
            // write below is skipped.
            DA.GetData(1, ref filePath);

            string html = figure.ToHtml();

            // Whitespace-only paths count as omitted, the same as an empty one.
            if (!string.IsNullOrWhiteSpace(filePath))
            {
                try
                {
                    File.WriteAllText(filePath, html);
                }
                catch (Exception ex)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Could not write file: {ex.Message}");
                    // Returning here means a failed write also suppresses the HTML output, even
                    // though the string was already built.
                    return;
                }
            }

            DA.SetData(0, html);
        }
    }
}
