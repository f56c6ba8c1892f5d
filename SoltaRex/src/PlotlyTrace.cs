/*
 * Wraps one Plotly trace as a Grasshopper value whose whole content is a property dictionary,
 * parsed from JSON or passed in directly. It is valid only when it carries a non-null type.
 * PlotlyFigure serializes each trace's Props as one element of its data array.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;

namespace SoltaRex
{
    /// <summary>
    /// Grasshopper Goo for Plotly trace dicts.
    /// </summary>
    public class PlotlyTrace : GH_Goo<PlotlyTrace>
    {
        public Dictionary<string, object> Props { get; set; } = new Dictionary<string, object>();

        public PlotlyTrace() { }

        public PlotlyTrace(Dictionary<string, object> props)
        {
            Props = props ?? new Dictionary<string, object>();
        }

        /// <summary>
        /// This check is stricter than PlotlyFigure.IsValid, which accepts any trace with non-null
        /// Props.
        /// </summary>
        public override bool IsValid => Props != null && Props.TryGetValue("type", out var t) && t != null;
        public override string IsValidWhyNot => IsValid ? string.Empty : "Trace is missing a 'type' property.";
        public override string TypeName => "Plotly Trace";
        public override string TypeDescription => "A single Plotly chart trace (scatter3d, surface, bar, etc.).";

        /// <summary>
        /// The copy is shallow: nested values such as marker dictionaries stay shared with the
        /// original.
        /// </summary>
        public override IGH_Goo Duplicate() => new PlotlyTrace(new Dictionary<string, object>(Props));

        public override bool CastFrom(object source)
        {
            if (source is PlotlyTrace other)
            {
                Props = new Dictionary<string, object>(other.Props);
                return true;
            }
            if (source is string str)
            {
                try
                {
                    // "null" yields a null dictionary and fails, and malformed JSON returns false
                    // through the catch.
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
        /// Saved as one JSON string under the key json. Read falls back to an empty dictionary when
        /// the JSON is null and returns false only when parsing throws.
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
            // Shows "?" when type is missing or null.
            var t = Props.TryGetValue("type", out var tt) ? tt?.ToString() ?? "?" : "?";
            return $"Plotly Trace [{t}]";
        }
    }
}
