/*
 * Wraps a Plotly layout as a Grasshopper value whose whole content is one dictionary of layout
 * attributes. The dictionary is filled either by parsing JSON in CastFrom or Read, or by the
 * axis-title helpers. Those helpers create nested axis dictionaries on demand and write titles as
 * {"text": label}. PlotlyFigure serializes Props directly into its layout key.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;

namespace SoltaRex
{
    /// <summary>
    /// Grasshopper Goo for Plotly layout dicts.
    /// </summary>
    public class PlotlyLayout : GH_Goo<PlotlyLayout>
    {
        /// <summary>
        /// Nested values are Dictionary&lt;string, object&gt; when built by the helpers below, but
        /// Newtonsoft tokens when parsed from JSON.
        /// </summary>
        public Dictionary<string, object> Props { get; set; } = new Dictionary<string, object>();

        public PlotlyLayout() { }

        public PlotlyLayout(Dictionary<string, object> props)
        {
            Props = props ?? new Dictionary<string, object>();
        }

        /// <summary>
        /// Only null Props is invalid, so an empty layout counts as valid.
        /// </summary>
        public override bool IsValid => Props != null;
        public override string IsValidWhyNot => IsValid ? string.Empty : "Layout props are null.";
        public override string TypeName => "Plotly Layout";
        public override string TypeDescription => "Plotly figure layout settings (title, axes, background, etc.).";

        /// <summary>
        /// Only the top level is copied. An existing xaxis dictionary is shared, so SetAxisLabels
        /// on the copy also changes the original.
        /// </summary>
        public override IGH_Goo Duplicate() => new PlotlyLayout(new Dictionary<string, object>(Props));

        public override bool CastFrom(object source)
        {
            if (source is PlotlyLayout other)
            {
                // Copies the other layout's top-level entries, so adding or removing keys later
                // does not affect the source.
                Props = new Dictionary<string, object>(other.Props);
                return true;
            }
            if (source is string str)
            {
                try
                {
                    // The string "null" gives a null dictionary and fails. Malformed JSON throws
                    // and returns false.
                    var dict = JsonConvert.DeserializeObject<Dictionary<string, object>>(str);
                    if (dict == null) return false;
                    Props = dict;
                    return true;
                }
                catch { return false; }
            }
            return false;
        }

        public override bool CastTo<T>(ref T target)
        {
            if (typeof(T) == typeof(string))
            {
                target = (T)(object)JsonConvert.SerializeObject(Props);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Saved as one JSON string under the key json. Read turns a null result into an empty
        /// dictionary and returns false only when parsing throws.
        /// </summary>
        public override bool Write(GH_IWriter writer) { writer.SetString("json", JsonConvert.SerializeObject(Props)); return true; }
        public override bool Read(GH_IReader reader)
        {
            string json = reader.GetString("json");
            try { Props = JsonConvert.DeserializeObject<Dictionary<string, object>>(json) ?? new Dictionary<string, object>(); return true; }
            catch { return false; }
        }

        public override string ToString()
        {
            // The stored title is printed with its own ToString, so a nested title object shows as
            // its token text or type name rather than the plain label.
            if (!Props.TryGetValue("title", out var title)) return "Plotly Layout";
            return $"Plotly Layout [title: {title}]";
        }

        /// <summary>Sets x-axis and y-axis titles on the layout. Only sets titles if non-null/non-empty.</summary>
        public void SetAxisLabels(string xLabel, string yLabel)
        {
            // Only an existing Dictionary<string, object> is extended. Any other value under the
            // key, such as a token from parsed JSON, is replaced by a new dictionary holding just
            // the title.
            if (!Props.ContainsKey("xaxis")) Props["xaxis"] = new Dictionary<string, object>();
            if (!Props.ContainsKey("yaxis")) Props["yaxis"] = new Dictionary<string, object>();

            var xDict = Props["xaxis"] as Dictionary<string, object> ?? new Dictionary<string, object>();
            var yDict = Props["yaxis"] as Dictionary<string, object> ?? new Dictionary<string, object>();

            if (!string.IsNullOrWhiteSpace(xLabel))
                xDict["title"] = new Dictionary<string, object> { ["text"] = xLabel };
            if (!string.IsNullOrWhiteSpace(yLabel))
                yDict["title"] = new Dictionary<string, object> { ["text"] = yLabel };

            // The fallback dictionaries above are not yet in Props, so both axes are written back.
            // For SetAxisLabels("Time", null), xaxis gets title.text "Time" and yaxis stays as it
            // was, or is created empty.
            Props["xaxis"] = xDict;
            Props["yaxis"] = yDict;
        }

        /// <summary>
        /// Sets axis titles for 3D scene (scene.xaxis, scene.yaxis, scene.zaxis).
        /// Only sets titles if non-null/non-empty.
        /// </summary>
        public void SetSceneAxisLabels(string xLabel, string yLabel, string zLabel)
        {
            // Works like SetAxisLabels one level deeper: scene and each of its three axes are
            // created or replaced in the same way.
            if (!Props.ContainsKey("scene")) Props["scene"] = new Dictionary<string, object>();

            var sceneDict = Props["scene"] as Dictionary<string, object> ?? new Dictionary<string, object>();

            if (!sceneDict.ContainsKey("xaxis")) sceneDict["xaxis"] = new Dictionary<string, object>();
            if (!sceneDict.ContainsKey("yaxis")) sceneDict["yaxis"] = new Dictionary<string, object>();
            if (!sceneDict.ContainsKey("zaxis")) sceneDict["zaxis"] = new Dictionary<string, object>();

            var xDict = sceneDict["xaxis"] as Dictionary<string, object> ?? new Dictionary<string, object>();
            var yDict = sceneDict["yaxis"] as Dictionary<string, object> ?? new Dictionary<string, object>();
            var zDict = sceneDict["zaxis"] as Dictionary<string, object> ?? new Dictionary<string, object>();

            if (!string.IsNullOrWhiteSpace(xLabel)) xDict["title"] = new Dictionary<string, object> { ["text"] = xLabel };
            if (!string.IsNullOrWhiteSpace(yLabel)) yDict["title"] = new Dictionary<string, object> { ["text"] = yLabel };
            if (!string.IsNullOrWhiteSpace(zLabel)) zDict["title"] = new Dictionary<string, object> { ["text"] = zLabel };

            sceneDict["xaxis"] = xDict;
            sceneDict["yaxis"] = yDict;
            sceneDict["zaxis"] = zDict;
            Props["scene"] = sceneDict;
        }

        /// <summary>Convenience: sets only the z-axis title on a 3D scene layout.</summary>
        public void SetZAxisLabel(string zLabel)
        {
            // Does nothing unless a scene key already exists, so calling it on a 2D layout does
            // not add a scene.
            if (Props.ContainsKey("scene"))
                SetSceneAxisLabels(null, null, zLabel);
        }
    }
}
