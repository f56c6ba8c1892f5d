/*
 * Wraps a Plotly figure as a Grasshopper value: a list of PlotlyTrace and a PlotlyLayout, each
 * holding a raw property dictionary, plus an optional config dictionary. ToJson builds from these
 * the data/layout/config object that Plotly.js expects. The string cast, the script variable, the
 * compute JSON, saving, the Newtonsoft converter and ToHtml all reuse it. Input runs the other way
 * through CastFrom, which rebuilds traces and layout from such a JSON string, so Read and the
 * converter's ReadJson both depend on it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;

namespace SoltaRex
{
    /// <summary>
    /// Plotly constants centralized across the codebase.
    /// </summary>
    public static class CanopyConstants
    {
        /// <summary>Plotly.js CDN version used in HTML exports.</summary>
        public const string PLOTLY_VERSION = "3.4.0";

        /// <summary>Plotly.js CDN URL for script tags.</summary>
        public static readonly string PLOTLY_CDN_URL = $"https://cdn.plot.ly/plotly-{PLOTLY_VERSION}.min.js";
    }

    /// <summary>
    /// Grasshopper envelope that wraps a complete Plotly figure (data + layout + optional config).
    /// </summary>
    [JsonConverter(typeof(PlotlyFigureJsonConverter))]
    public class PlotlyFigure : GH_Goo<PlotlyFigure>, IBrisatraSerializableGoo
    {
        /// <summary>
        /// Entries may be null or have null Props. ToJson drops both kinds, Duplicate drops only
        /// null entries, and ToString counts every entry.
        /// </summary>
        public List<PlotlyTrace> Traces { get; set; } = new List<PlotlyTrace>();
        public PlotlyLayout Layout { get; set; } = new PlotlyLayout();

        /// <summary>
        /// m_value points back at the object itself, so the GH_Goo Value is the figure rather than
        /// a separate payload.
        /// </summary>
        public PlotlyFigure() { m_value = this; }

        /// <summary>
        /// Null arguments become an empty trace list and an empty layout, so both properties start
        /// out non-null.
        /// </summary>
        public PlotlyFigure(List<PlotlyTrace> traces, PlotlyLayout layout = null)
        {
            Traces = traces ?? new List<PlotlyTrace>();
            Layout = layout ?? new PlotlyLayout();
            m_value = this;
        }

        // ══════════ CONFIG ══════════

        /// <summary>
        /// Plotly config props (displaylogo, modeBarButtonsToRemove, etc.).
        /// Included in the figure JSON when set.
        /// </summary>
        public Dictionary<string, object> Config { get; set; }

        // ══════════ IGH_Goo OVERRIDES ══════════

        public override bool IsValid => Traces != null && Traces.Any(t => t != null && t.Props != null);
        /// <summary>
        /// A figure with an empty trace list, or whose traces all lack Props, is invalid, yet
        /// ToJson still renders it with an empty data array.
        /// </summary>
        public override string IsValidWhyNot => IsValid ? string.Empty : "Figure has no valid traces.";
        public override string TypeName => "Plotly Figure";
        public override string TypeDescription => "A Plotly figure containing traces and layout settings.";

        /// <summary>
        /// Serializes only the trace and layout dictionaries, not the wrapper objects. With Config
        /// null the config key is left out, giving e.g. {"data":[{"type":"bar"}],"layout":{}}. A
        /// null Layout or Layout.Props still yields an empty layout object.
        /// </summary>
        public string ToJson()
        {
            var traces = (Traces ?? new List<PlotlyTrace>())
                .Where(t => t != null && t.Props != null)
                .Select(t => t.Props)
                .ToList();
            var layout = Layout?.Props ?? new Dictionary<string, object>();

            var payload = new { data = traces, layout, config = Config };

            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            return JsonConvert.SerializeObject(payload, settings);
        }

        /// <summary>
        /// Generates a self-contained HTML page that renders the figure with Plotly.js.
        /// Clicking a point copies its first customdata value to the clipboard and shows a toast.
        /// </summary>
        public string ToHtml()
        {
            // The JSON is embedded directly as a script literal. "<" only occurs inside its strings,
            // so writing it as \u003c keeps the values and stops a "</script>" in a prop from ending
            // the script block early.
            var json = ToJson().Replace("<", "\\u003c");

            // The page holds a full-viewport chart div and an invisible toast div. The script
            // below finds them by the ids chart and copy-toast, so those ids must match.
            var sb = new StringBuilder();
            sb.AppendLine("<!DOCTYPE html>");
            sb.AppendLine("<html><head><meta charset='utf-8'>");
            sb.AppendLine("<style>");
            sb.AppendLine("#copy-toast { position: fixed; bottom: 16px; left: 50%; transform: translateX(-50%); background: rgba(0,0,0,0.75); color: #fff; font-family: sans-serif; font-size: 12px; padding: 5px 14px; border-radius: 4px; pointer-events: none; opacity: 0; transition: opacity 0.2s; white-space: nowrap; }");
            sb.AppendLine("#copy-toast.show { opacity: 1; }");
            sb.AppendLine("</style>");
            sb.AppendLine("</head>");
            sb.AppendLine("<body style='margin:0'>");
            sb.AppendLine("<div id='chart' style='width:100%;height:100vh'></div>");
            sb.AppendLine("<div id='copy-toast'></div>");
            // Plotly.js is loaded from the CDN at the version in CanopyConstants, so the page
            // needs network access to draw anything.
            sb.AppendLine("<script src='" + CanopyConstants.PLOTLY_CDN_URL + "'></script>");
            sb.AppendLine("<script>");
            // fig is the global the following script reads. Because Object.assign copies
            // fig.config last, keys in Config override the defaults displaylogo false and
            // responsive true. A click tries navigator.clipboard first and falls back to a hidden
            // textarea with execCommand when that promise rejects or the call throws. Each copy
            // restarts the 1800 ms toast timer.
            sb.AppendLine("var fig = " + json + ";");

            // Let the chart fill the page; drop the template when background colors are set explicitly.
            sb.AppendLine(@"
if (fig.layout) {
  delete fig.layout.width;
  delete fig.layout.height;
  if (!fig.layout.template && (fig.layout.paper_bgcolor || fig.layout.plot_bgcolor)) {
    fig.layout.template = null;
  }
}
Plotly.newPlot('chart', fig.data, fig.layout, Object.assign({ displaylogo: false, responsive: true }, fig.config));

var _toastTimer = null;
function showCopyToast(msg) {
  var t = document.getElementById('copy-toast');
  t.textContent = msg;
  t.classList.add('show');
  if (_toastTimer) clearTimeout(_toastTimer);
  _toastTimer = setTimeout(function() { t.classList.remove('show'); }, 1800);
}
function fallbackCopy(text) {
  var ta = document.createElement('textarea');
  ta.value = text; ta.style.position = 'fixed'; ta.style.opacity = '0';
  document.body.appendChild(ta); ta.select();
  try { document.execCommand('copy'); showCopyToast('Copied: ' + text); } catch(e) {}
  document.body.removeChild(ta);
}
document.getElementById('chart').on('plotly_click', function(data) {
  if (!data || !data.points || !data.points.length) return;
  var pt = data.points[0];
  var value = pt.customdata && pt.customdata[0] != null ? String(pt.customdata[0]) : null;
  if (!value) return;
  try {
    navigator.clipboard.writeText(value).then(function() { showCopyToast('Copied: ' + value); }).catch(function() { fallbackCopy(value); });
  } catch(e) { fallbackCopy(value); }
});
");

            sb.AppendLine("</script>");
            sb.AppendLine("</body></html>");
            return sb.ToString();
        }

        /// <summary>
        /// Each trace and the layout are duplicated through their own Duplicate, which copies only
        /// the top-level dictionary. Config is copied the same way, so nested values stay shared
        /// with the original.
        /// </summary>
        public override IGH_Goo Duplicate()
        {
            var newGoo = new PlotlyFigure();
            newGoo.Traces = Traces?
                .Where(t => t != null)
                .Select(t => (PlotlyTrace)t.Duplicate())
                .ToList() ?? new List<PlotlyTrace>();
            newGoo.Layout = Layout != null ? (PlotlyLayout)Layout.Duplicate() : new PlotlyLayout();
            newGoo.Config = Config != null ? new Dictionary<string, object>(Config) : null;
            return newGoo;
        }

        public override bool CastFrom(object source)
        {
            // Direct PlotlyFigure input
            if (source is PlotlyFigure other)
            {
                // The source's list and layout objects are taken by reference, so later edits to
                // either figure's Traces list show up in both.
                Traces = other.Traces;
                Layout = other.Layout;
                return true;
            }

            if (source is string str)
            {
                try
                {
                    // A string such as "null" deserializes to null and fails the cast. Text that
                    // is not a JSON object throws and ends in the catch.
                    var jObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(str);
                    if (jObj == null) return false;

                    if (jObj.TryGetValue("data", out var dataObj))
                    {
                        // Values under a Dictionary<string, object> come back as Newtonsoft
                        // tokens, so each one is re-serialized and parsed again to get typed
                        // dictionaries. Nested trace values remain JObject/JArray tokens, which
                        // serialize back unchanged.
                        var traceList = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(
                            JsonConvert.SerializeObject(dataObj)) ?? new List<Dictionary<string, object>>();
                        Traces = traceList.Select(d => new PlotlyTrace(d)).ToList();
                    }
                    if (jObj.TryGetValue("layout", out var layoutObj))
                    {
                        var layoutDict = JsonConvert.DeserializeObject<Dictionary<string, object>>(
                            JsonConvert.SerializeObject(layoutObj)) ?? new Dictionary<string, object>();
                        Layout = new PlotlyLayout(layoutDict);
                    }
                    // A missing data or layout key leaves the current value in place, so "{}"
                    // succeeds without changing the figure.
                    return true;
                }
                catch { return false; }
            }

            return false;
        }

        public override bool CastTo<T>(ref T target)
        {
            // Allow casting to string (JSON) by delegating to ToJson
            if (typeof(T) == typeof(string))
            {
                // Only string is supported, and it gets the same JSON as ToJson.
                target = (T)(object)ToJson();
                return true;
            }

            // Unsupported type
            return false;
        }

        /// <summary>
        /// Scripts receive the JSON text, not the figure object.
        /// </summary>
        public override object ScriptVariable() => ToJson();

        /// <summary>Returns the same JSON as <see cref="ToJson"/>.</summary>
        public string ToComputeJson() => ToJson();
        /// <summary>
        /// The whole figure is stored as one JSON string under the key json, and Read parses the
        /// same key.
        /// </summary>
        public override bool Write(GH_IWriter writer)
        {
            writer.SetString("json", ToJson());
            return true;
        }

        public override bool Read(GH_IReader reader)
        {
            // A null string is not matched by the string pattern in CastFrom, so the read returns
            // false.
            string jsonString = reader.GetString("json");
            return CastFrom(jsonString);
        }

        public override string ToString()
        {
            // Reports the raw list count, including null entries.
            return $"Plotly Figure [{Traces?.Count ?? 0} traces]";
        }
    }

    /// <summary>JSON converter for <see cref="PlotlyFigure"/>.</summary>
    internal class PlotlyFigureJsonConverter : JsonConverter<PlotlyFigure>
    {
        /// <summary>
        /// The JSON is parsed into a token and written as nested JSON, not as a quoted string.
        /// </summary>
        public override void WriteJson(JsonWriter writer, PlotlyFigure value, JsonSerializer serializer)
        {
            JToken.Parse(value.ToJson()).WriteTo(writer);
        }

        public override PlotlyFigure ReadJson(JsonReader reader, Type objectType, PlotlyFigure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The result of CastFrom is not checked, so input it rejects yields a figure with no
            // traces and an empty layout.
            var json = JObject.Load(reader).ToString();
            var figure = new PlotlyFigure();
            figure.CastFrom(json);
            return figure;
        }
    }
}
