/*
 * Grasshopper component that gathers optional title, axis-label, size and color inputs into a
 * PlotlyLayout. SolveInstance builds a dictionary of top-level Plotly layout keys. Each key is
 * added only when its input is non-blank or positive, so Plotly defaults apply to anything left
 * out. The dictionary seeds the PlotlyLayout, and then 2D and 3D axis labels are applied through
 * SetAxisLabels and SetSceneAxisLabels. Color strings pass through FormatColor, which wraps bare
 * comma-separated integer triples in rgb() and leaves other forms untouched.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using SoltaRex.Components.Params;

namespace SoltaRex.Components.Figure
{
    public class GH_Layout : GH_Component
    {
        public GH_Layout() : base("Layout", "Layout",
            "Builds a Plotly layout from typed inputs.",
            "SoltaRex", "Figure")
        { }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.Layout;
        public override Guid ComponentGuid => new Guid("7da115da-38b5-41f2-94e5-a76b252bfa02");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Title", "T", "Chart title.", GH_ParamAccess.item, "");
            pManager.AddTextParameter("X Axis", "X", "X axis label.", GH_ParamAccess.item, "");
            pManager.AddTextParameter("Y Axis", "Y", "Y axis label.", GH_ParamAccess.item, "");
            pManager.AddTextParameter("Z Axis", "Z", "Z axis label (for 3D plots).", GH_ParamAccess.item, "");
            pManager.AddIntegerParameter("Width", "W", "Figure width in pixels (0 = auto).", GH_ParamAccess.item, 0);
            pManager.AddIntegerParameter("Height", "H", "Figure height in pixels (0 = auto).", GH_ParamAccess.item, 0);
            pManager.AddTextParameter("Paper Color", "PC", "Background color (CSS color string, empty = Plotly default).", GH_ParamAccess.item, "");
            pManager.AddTextParameter("Plot Color", "BG", "Plot area background color (CSS color string, empty = Plotly default).", GH_ParamAccess.item, "");
            // Marks all eight inputs optional. The loop bound must match the number of registered
            // inputs: an added input would stay required, and a removed one would make the index
            // go out of range.
            for (int i = 0; i < 8; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_PlotlyLayout(), "Layout", "L", "Plotly layout.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string title = "";
            string xAxis = "";
            string yAxis = "";
            string zAxis = "";
            int width = 0;
            int height = 0;
            string paperColor = "";
            string plotColor = "";

            // Return values are ignored, so each local keeps its initial empty string or 0 when
            // its input is unset, and the checks below treat that as omitted.
            DA.GetData(0, ref title);
            DA.GetData(1, ref xAxis);
            DA.GetData(2, ref yAxis);
            DA.GetData(3, ref zAxis);
            DA.GetData(4, ref width);
            DA.GetData(5, ref height);
            DA.GetData(6, ref paperColor);
            DA.GetData(7, ref plotColor);

            var props = new Dictionary<string, object>();

            // The title is nested under a text key, Plotly's object form for layout.title, rather
            // than stored as a plain string.
            if (!string.IsNullOrWhiteSpace(title))
                props["title"] = new Dictionary<string, object> { ["text"] = title };

            // Zero or negative sizes add no key, leaving Plotly to size the figure; for example,
            // Width 0 and Height 500 yield only a height entry.
            if (width > 0) props["width"] = width;
            if (height > 0) props["height"] = height;

            if (!string.IsNullOrWhiteSpace(paperColor))
                props["paper_bgcolor"] = FormatColor(paperColor);
            if (!string.IsNullOrWhiteSpace(plotColor))
                props["plot_bgcolor"] = FormatColor(plotColor);

            var layout = new PlotlyLayout(props);

            // Either label alone triggers the 2D axis call, and the other one is passed through
            // even if blank.
            if (!string.IsNullOrWhiteSpace(xAxis) || !string.IsNullOrWhiteSpace(yAxis))
                layout.SetAxisLabels(xAxis, yAxis);

            // A Z label also sets the 3D scene axes, reusing the X and Y labels alongside it.
            // Without a Z label, the scene axes are not touched.
            if (!string.IsNullOrWhiteSpace(zAxis))
                layout.SetSceneAxisLabels(xAxis, yAxis, zAxis);

            DA.SetData(0, layout);
        }

        /// <summary>
        /// Ensures a CSS color string is in "rgb(r,g,b)" format.
        /// Already-formatted colors pass through unchanged.
        /// Invalid or already-correct values are left as-is.
        /// </summary>
        private static string FormatColor(string color)
        {
            // SolveInstance already filters blank colors, so this guard only matters for other
            // callers.
            if (string.IsNullOrWhiteSpace(color)) return color;
            // Trimming first lets inputs such as " #fff" reach the prefix checks. It also removes
            // outer spaces before the no-space test below.
            color = color.Trim();
            // If it already looks like rgb(...) or rgba(...), leave it
            if (color.StartsWith("rgb", StringComparison.OrdinalIgnoreCase)) return color;
            // If it's a hex color — leave it
            if (color.StartsWith("#")) return color;
            // If it looks like "r,g,b" (3 bare integers separated by commas), wrap in rgb()
            if (color.Contains(",") && !color.Contains(" ")) {
                // The no-space test rejects "255, 0, 0", so only compact triples get here. For
                // example, "255,128,0" splits into three integers and becomes "rgb(255,128,0)",
                // while "255,0" or "a,b,c" fall through unchanged.
                var parts = color.Split(',');
                if (parts.Length == 3 && int.TryParse(parts[0].Trim(), out int r) &&
                    int.TryParse(parts[1].Trim(), out int g) && int.TryParse(parts[2].Trim(), out int b))
                {
                    // Wraps the trimmed input text itself, so the parsed r, g and b serve only as
                    // a check and are not range-limited.
                    return $"rgb({color})";
                }
            }
            // Anything else (xkcd colors, CSS color names) — pass through
            return color;
        }
    }
}
