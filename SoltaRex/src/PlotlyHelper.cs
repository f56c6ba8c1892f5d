using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace SoltaRex
{
    /// <summary>
    /// Helper class with static utilities for building Plotly properties.
    /// </summary>
    public static class PlotlyHelper
    {
        /// <summary>
        /// Converts a Color to the CSS rgb(r,g,b) string.
        /// </summary>
        public static string ColorToRgb(Color color)
        {
            // Color.Empty returns null so callers can skip setting the key. Alpha is always
            // dropped: a semi-transparent color becomes opaque rgb.
            if (color == Color.Empty) return null;
            return $"rgb({color.R},{color.G},{color.B})";
        }

        /// <summary>
        /// Builds a plain marker dict with explicit color and size.
        /// </summary>
        public static Dictionary<string, object> CreateMarker(double? size = null, Color? color = null)
        {
            var marker = new Dictionary<string, object>();
            // A zero or negative size is left out so Plotly keeps its default size.
            if (size.HasValue && size.Value > 0) marker["size"] = size;
            if (color.HasValue) ApplyColor(marker, color.Value);
            return marker;
        }

        /// <summary>
        /// Adds name to props if not empty.
        /// </summary>
        public static void ApplyName(Dictionary<string, object> props, string name)
        {
            if (!string.IsNullOrWhiteSpace(name)) props["name"] = name;
        }

        /// <summary>
        /// Adds color to props if not Color.Empty.
        /// </summary>
        public static void ApplyColor(Dictionary<string, object> dict, Color color, string key = "color")
        {
            var rgb = ColorToRgb(color);
            if (rgb != null) dict[key] = rgb;
        }

        /// <summary>
        /// Maps index → enum string. Returns map[index] if within bounds, otherwise default.
        /// </summary>
        public static string MapIndex(int index, string[] map, string defaultValue = null)
        {
            // A null map throws. An empty map with no default returns null. For example, index 5
            // with map {"a","b"} and no default gives "a".
            if (index >= 0 && index < map.Length) return map[index];
            return defaultValue ?? (map.Length > 0 ? map[0] : null);
        }

        /// <summary>
        /// Parses an optional colorscale input. If it looks like a Plotly array, JSON is parsed;
        /// otherwise the string is returned as a colorscale name.
        /// </summary>
        public static object ResolveColorscale(string colorscaleInput, Grasshopper.Kernel.GH_Component owner)
        {
            var trimmed = colorscaleInput?.Trim();
            if (!string.IsNullOrEmpty(trimmed))
            {
                // Only input starting with "[" is parsed as JSON. Any other non-blank text is
                // passed through unchecked as a colorscale name.
                if (trimmed.StartsWith("["))
                {
                    try
                    {
                        var parsed = JsonConvert.DeserializeObject(trimmed);
                        // JSON that parses to null, such as after a failed parse, falls through to
                        // the "Viridis" default. Only a thrown parse error adds the warning.
                        if (parsed != null) return parsed;
                    }
                    catch
                    {
                        owner.AddRuntimeMessage(Grasshopper.Kernel.GH_RuntimeMessageLevel.Warning,
                            "Colorscale JSON is invalid. Falling back to Viridis.");
                    }
                }
                else
                {
                    return trimmed;
                }
            }
            return "Viridis";
        }
    }
}
