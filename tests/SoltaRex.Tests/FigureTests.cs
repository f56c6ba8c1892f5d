/*
 * Exercises the figure-building components on one shared Definition: each test adds components,
 * wires or types their inputs, calls Solve once, then reads back outputs, warnings and errors. The
 * Figure helper builds a Bar and a Pie that feed one Figure along with a titled Layout, and most
 * tests reuse it, so its trace order and title recur in their expectations. Serialised results are
 * compared as whole JSON strings, so key order in component output matters. NewPlotArgument runs
 * the generated page script under Node, with stub Plotly and document objects, to see what reaches
 * newPlot.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using SoltaRex.Components.Conversion;
using SoltaRex.Components.Figure;
using SoltaRex.Components.Plots;
using Xunit;
using static SoltaRex.Tests.Definition;

namespace SoltaRex.Tests
{
    public class FigureTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test starts with its own empty
        /// Definition.
        /// </summary>
        private readonly Definition _def = new Definition();

        /// <summary>
        /// Types each non-null argument into the input at the same index. A null, or an argument
        /// never given, leaves that input unset.
        /// </summary>
        private GH_Layout Layout(params object[] inputs)
        {
            var layout = _def.Add(new GH_Layout());
            for (int i = 0; i < inputs.Length; i++)
                if (inputs[i] != null) Type(layout.Params.Input[i], inputs[i]);
            return layout;
        }

        [Fact]
        public void LayoutSetsOnlyTheGivenKeys()
        {
            // The 0 in the sixth input yields no key in the expected props, so zero counts as not
            // given there. The bare triple becomes rgb(10,20,30), while '#eee' passes through
            // unchanged.
            var layout = Layout("T", "x", "y", null, 800, 0, "10,20,30", "#eee");
            // Giving only the fourth input adds a scene object with x, y and z axes. The top-level
            // xaxis and yaxis are still emitted, and yaxis is empty because no y title was typed.
            var scene = Layout(null, "x", null, "z");
            _def.Solve();
            Assert.Equal(J("{'title':{'text':'T'},'width':800,'paper_bgcolor':'rgb(10,20,30)','plot_bgcolor':'#eee'," +
                "'xaxis':{'title':{'text':'x'}},'yaxis':{'title':{'text':'y'}}}"), Json(Single<PlotlyLayout>(layout).Props));
            Assert.Equal(J("{'xaxis':{'title':{'text':'x'}},'yaxis':{},'scene':{'xaxis':{'title':{'text':'x'}},'yaxis':{},'zaxis':{'title':{'text':'z'}}}}"),
                Json(Single<PlotlyLayout>(scene).Props));
        }

        [Fact]
        public void LayoutWrapsBareRgbTriplesOnly()
        {
            // Only the first case, once trimmed to '1,2,3', is three comma-separated numbers with
            // no inner spaces. '1, 2, 3' fails because of its spaces, '1,2' has too few parts, and
            // 'a,b,c' is not numeric.
            var cases = new[] { " 1,2,3 ", "rgba(1,2,3,0.5)", "1,2", "a,b,c", "1, 2, 3", "red" };
            // Each layout gets only its seventh input, the paper background.
            var layouts = cases.Select(c => Layout(null, null, null, null, null, null, c)).ToList();
            _def.Solve();
            Assert.Equal(new[] { "rgb(1,2,3)", "rgba(1,2,3,0.5)", "1,2", "a,b,c", "1, 2, 3", "red" },
                layouts.Select(l => Single<PlotlyLayout>(l).Props["paper_bgcolor"]));
        }

        /// <summary>Bar then Pie wired into one Figure, with a Layout and the export format given.</summary>
        private GH_Figure Figure(string format)
        {
            var bar = _def.Add(new GH_Bar());
            Type(bar.Params.Input[0], "a", "b");
            Type(bar.Params.Input[1], 1.0, 2.0);
            var pie = _def.Add(new GH_Pie());
            Type(pie.Params.Input[0], 3.0, 4.0);
            var figure = _def.Add(new GH_Figure());
            // Bar is wired before Pie, which fixes the trace order the tests expect: bar, then
            // pie.
            figure.Params.Input[0].AddSource(bar.Params.Output[0]);
            figure.Params.Input[0].AddSource(pie.Params.Output[0]);
            figure.Params.Input[1].AddSource(Layout("Sales").Params.Output[0]);
            // The format is passed as given, so tests can try padding, capitals or an unknown
            // name.
            Type(figure.Params.Input[2], format);
            return figure;
        }

        [Fact]
        public void FigureAssemblesTracesLayoutAndExportFormat()
        {
            // ' SVG ' must come out trimmed and lower-cased as 'svg'.
            var figure = Figure(" SVG ");
            _def.Solve();
            var fig = Single<PlotlyFigure>(figure);
            Assert.Equal(new object[] { "bar", "pie" }, fig.Traces.Select(t => t.Props["type"]));
            Assert.Equal(J("{'title':{'text':'Sales'}}"), Json(fig.Layout.Props));
            Assert.Equal(J("{'toImageButtonOptions':{'format':'svg'}}"), Json(fig.Config));
        }

        [Fact]
        public void FigureWarnsOnNoTracesAndAnUnknownFormat()
        {
            // Nothing is wired into this Figure, which triggers the no-traces warning.
            var empty = _def.Add(new GH_Figure());
            var jpg = Figure("jpg");
            _def.Solve();
            Assert.Equal(new[] { "No traces provided." }, Warnings(empty));
            // With no traces, the output holds no figure at all rather than an empty one.
            Assert.Empty(Out(empty.Params.Output[0]));
            Assert.Equal(new[] { "Unknown export format \"jpg\". Using \"png\"." }, Warnings(jpg));
            // An unknown format is replaced by png, and the figure is still produced.
            Assert.Equal(J("{'toImageButtonOptions':{'format':'png'}}"), Json(Single<PlotlyFigure>(jpg).Config));
        }

        [Fact]
        public void ToJsonAndFromJsonRoundTripAFigure()
        {
            // The chain is ToJson, then FromJson, then ToJson again, so the last string shows what
            // survives a round trip.
            var toJson = _def.Add(new GH_ToJson());
            toJson.Params.Input[0].AddSource(Figure("png").Params.Output[0]);
            var fromJson = _def.Add(new GH_FromJson());
            fromJson.Params.Input[0].AddSource(toJson.Params.Output[0]);
            var again = _def.Add(new GH_ToJson());
            again.Params.Input[0].AddSource(fromJson.Params.Output[0]);
            _def.Solve();

            var json = Single<GH_String>(toJson).Value;
            // Bar emits orientation 'v' and an empty marker even though neither was set, so these
            // defaults are part of the expected JSON.
            Assert.Equal(J("{'data':[{'type':'bar','x':['a','b'],'y':[1.0,2.0],'orientation':'v','marker':{}},{'type':'pie','values':[3.0,4.0]}]," +
                "'layout':{'title':{'text':'Sales'}},'config':{'toImageButtonOptions':{'format':'png'}}}"), json);
            Assert.Equal(2, Single<PlotlyFigure>(fromJson).Traces.Count);
            // Config is not read back from JSON; data and layout are.
            Assert.Equal(json.Replace(J(",'config':{'toImageButtonOptions':{'format':'png'}}"), ""), Single<GH_String>(again).Value);
        }

        [Fact]
        public void FromJsonReportsInvalidText()
        {
            var fromJson = _def.Add(new GH_FromJson());
            // This is an unterminated object, so deserialisation fails.
            Type(fromJson.Params.Input[0], "{not json");
            _def.Solve();
            Assert.Equal(new[] { "Failed to deserialize JSON. Ensure it is valid Plotly JSON." }, Errors(fromJson));
            Assert.Empty(Out(fromJson.Params.Output[0]));
        }

        [Fact]
        public void ToHtmlReturnsThePageAndWritesIt()
        {
            // A GUID in the file name keeps concurrent runs from writing the same file.
            var path = Path.Combine(Path.GetTempPath(), "soltarex-" + System.Guid.NewGuid() + ".html");
            var figure = Figure("png");
            var toHtml = _def.Add(new GH_ToHtml());
            toHtml.Params.Input[0].AddSource(figure.Params.Output[0]);
            Type(toHtml.Params.Input[1], path);
            _def.Solve();
            var html = Single<GH_String>(toHtml).Value;
            // The page embeds the figure's ToJson output verbatim as the script variable fig.
            Assert.Contains("var fig = " + Single<PlotlyFigure>(figure).ToJson() + ";", html);
            // The file on disk must match the returned page exactly.
            Assert.Equal(html, File.ReadAllText(path));
            File.Delete(path);
        }

        [Fact]
        public void ToHtmlReportsAnUnwritablePath()
        {
            var toHtml = _def.Add(new GH_ToHtml());
            toHtml.Params.Input[0].AddSource(Figure("png").Params.Output[0]);
            Type(toHtml.Params.Input[1], "/no-such-folder/chart.html");
            _def.Solve();
            // Only the prefix is checked; the rest of the message is not pinned.
            Assert.StartsWith("Could not write file: ", Errors(toHtml).Single());
            Assert.Empty(Out(toHtml.Params.Output[0]));
        }

        /// <summary>Runs the page's script in Node with a Plotly and a document that only record one of newPlot's arguments.</summary>
        private static string NewPlotArgument(string html, string argument = "config")
        {
            // Takes the first script element's body. Singleline lets '.' cross newlines, and the
            // lazy match stops at the first closing script tag.
            var script = Regex.Match(html, "<script>(.*?)</script>", RegexOptions.Singleline).Groups[1].Value;
            var file = Path.GetTempFileName();
            // The argument text is pasted into the script as an expression, so a path such as
            // 'data[0].name' works. The stub element's 'on' does nothing, so the page can hook
            // events without a real DOM.
            File.WriteAllText(file,
                "var Plotly = { newPlot: function (id, data, layout, config) { console.log(JSON.stringify(" + argument + ")); } };\n" +
                "var document = { getElementById: function () { return { on: function () {} }; } };\n" + script);
            // Needs a 'node' executable reachable by name. The file path is quoted so spaces
            // survive. Redirecting standard output requires UseShellExecute to be false.
            var node = Process.Start(new ProcessStartInfo("node", "\"" + file + "\"") { RedirectStandardOutput = true, UseShellExecute = false });
            // Reading to the end before WaitForExit keeps a full output pipe from blocking the
            // child process.
            var output = node.StandardOutput.ReadToEnd().Trim();
            node.WaitForExit();
            File.Delete(file);
            return output;
        }

        [Fact]
        public void PageHandsTheExportFormatToNewPlot()
        {
            var figure = Figure(" SVG ");
            _def.Solve();
            // The page's config adds displaylogo false and responsive true ahead of the figure's
            // own export format.
            Assert.Equal(J("{'displaylogo':false,'responsive':true,'toImageButtonOptions':{'format':'svg'}}"),
                NewPlotArgument(Single<PlotlyFigure>(figure).ToHtml()));
            // A figure built from traces alone has no export format, so the page config has only
            // the two fixed keys.
            Assert.Equal(J("{'displaylogo':false,'responsive':true}"), NewPlotArgument(new PlotlyFigure(Single<PlotlyFigure>(figure).Traces).ToHtml()));

            // A closing script tag in a prop stays text in the page.
            var fig = Single<PlotlyFigure>(figure);
            // Mutates the solved trace in place. That is fine here because nothing else reads it
            // afterwards.
            fig.Traces[0].Props["name"] = "a </script> b";
            // If the page did not escape the tag, the regex would stop at it, and Node would run a
            // truncated script and log something else.
            Assert.Equal(J("'a </script> b'"), NewPlotArgument(fig.ToHtml(), "data[0].name"));
        }

        [Fact]
        public void JsonNetSerialisesAFigureThroughItsConverter()
        {
            var figure = Figure("svg");
            _def.Solve();
            var fig = Single<PlotlyFigure>(figure);
            // Json.NET serialises the figure through its converter to the same text as ToJson,
            // nested under the anonymous object's property.
            Assert.Equal("{\"chart\":" + fig.ToJson() + "}", JsonConvert.SerializeObject(new { chart = fig }));
            // The cast is needed to reach ToComputeJson through the interface.
            Assert.Equal(fig.ToJson(), ((IBrisatraSerializableGoo)fig).ToComputeJson());

            // Props read back through Json.NET hold Json.NET values, hence the ToString calls and
            // the JObject cast.
            var read = JsonConvert.DeserializeObject<PlotlyFigure>(fig.ToJson());
            Assert.Equal(new object[] { "bar", "pie" }, read.Traces.Select(t => t.Props["type"].ToString()));
            Assert.Equal("Sales", ((Newtonsoft.Json.Linq.JObject)read.Layout.Props["title"])["text"].ToString());
        }
    }
}
