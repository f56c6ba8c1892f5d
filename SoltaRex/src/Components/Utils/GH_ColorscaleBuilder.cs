/*
 * Builds a Plotly colorscale JSON string that pairs each input color with a position in [0, 1].
 * Positions are either spread evenly or taken from the Stops input after checks on count, range
 * and order. Any failed check adds an error and returns before output, so partial scales are never
 * produced. ToPlotlyColor turns each color into a hex or rgba string. The result uses the same
 * [[stop, color], ...] shape that the Heatmap Colorscale input accepts as JSON stops.
 */
namespace SoltaRex.Components.Utils
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using Grasshopper.Kernel;

    public class GH_ColorscaleBuilder : GH_Component
    {
        public GH_ColorscaleBuilder()
          : base(
                "Colorscale Builder",
                "CS Builder",
                "Builds a custom Plotly colorscale JSON string from colors and optional stop positions.",
                "SoltaRex",
                "Utils")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.ColorscaleBuilder;

        public override Guid ComponentGuid => new Guid("E764BA56-F07C-431D-9E75-DA52CF425F4D");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddColourParameter("Colors", "C", "Colors in scale order.", GH_ParamAccess.list);
            pManager.AddNumberParameter("Stops", "S", "Optional stop positions in [0..1]. Must match color count.", GH_ParamAccess.list);
            // Leaving Stops unconnected gives an empty list, which selects even spacing below.
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Colorscale", "CS", "Plotly colorscale JSON string.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Color> colors = new List<Color>();
            List<double> stops = new List<double>();

            // A scale needs two ends, so fewer than two colors is an error and nothing is output.
            if (!DA.GetDataList(0, colors) || colors.Count < 2)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Provide at least two colors.");
                return;
            }

            // The return value is ignored: a missing Stops input leaves the list empty instead of
            // stopping the solve.
            DA.GetDataList(1, stops);

            // The capacity only presizes the list; both branches add exactly one stop per color.
            List<double> resolvedStops = new List<double>(colors.Count);
            // With no stops, colors are spread evenly: 3 colors give 0, 0.5, 1.
            if (stops.Count == 0)
            {
                for (int i = 0; i < colors.Count; i++)
                {
                    // Count is at least 2 here, so the divisor is never zero.
                    double t = (double)i / (colors.Count - 1);
                    resolvedStops.Add(t);
                }
            }
            else
            {
                // Each color needs exactly one stop, so for example 3 colors with 2 stops is
                // rejected instead of being padded or trimmed.
                if (stops.Count != colors.Count)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Stops count must match Colors count.");
                    return;
                }

                // Negative infinity lets the first stop pass the order check, while the range
                // check still applies to it.
                double prev = double.NegativeInfinity;
                for (int i = 0; i < stops.Count; i++)
                {
                    var s = stops[i];
                    if (s < 0 || s > 1)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Stops must be between 0 and 1.");
                        return;
                    }

                    // Equal neighbouring stops are allowed and give a hard color edge; only a
                    // decrease fails.
                    if (s < prev)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Stops must be non-decreasing.");
                        return;
                    }

                    prev = s;
                    resolvedStops.Add(s);
                }
            }

            // Each entry becomes a two-element JSON array holding the position followed by the
            // color string, in the same order as the input colors.
            var jsonScale = new List<object[]>(colors.Count);
            for (int i = 0; i < colors.Count; i++)
            {
                jsonScale.Add(new object[]
                {
                    resolvedStops[i],
                    ToPlotlyColor(colors[i])
                });
            }

            // Output looks like [[0,"#FF0000"],[1,"rgba(0,0,255,0.5)"]].
            DA.SetData(0, JsonConvert.SerializeObject(jsonScale));
        }

        /// <summary>
        /// Converts a System.Drawing color to a CSS color string that Plotly accepts.
        /// </summary>
        private static string ToPlotlyColor(Color color)
        {
            // rgba is used only when the color is translucent; opaque colors become #RRGGBB hex,
            // e.g. alpha 128 gives 0.502.
            if (color.A < 255)
            {
                var alpha = color.A / 255d;
                return $"rgba({color.R},{color.G},{color.B},{alpha.ToString("0.###", CultureInfo.InvariantCulture)})";
            }

            // X2 writes each channel as two uppercase hex digits, so R 255, G 0, B 16 gives
            // #FF0010.
            return $"#{color.R:X2}{color.G:X2}{color.B:X2}";
        }
    }
}
