/*
 * Checks plugin registration with the Grasshopper component server, and the Plotly parameter
 * types. Text typed into those parameters is cast into figures, traces or layouts, and text that
 * isn't JSON yields nothing. Each goo must also survive a Write to a chunk and a Read back.
 */
using System.Linq;
using GH_IO.Serialization;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using SoltaRex.Components.Conversion;
using SoltaRex.Components.Params;
using SoltaRex.Components.Plots;
using Xunit;
using static SoltaRex.Tests.Definition;

namespace SoltaRex.Tests
{
    public class PluginTests
    {
        private readonly Definition _def = new Definition();

        [Fact]
        public void LoadingRegistersTheTabAndItsComponents()
        {
            Assert.Equal("SoltaRex", Info.Name);
            Assert.Equal(new System.Guid("2e872be7-90c2-496a-b80c-f2623c249347"), Info.Id);
            Assert.Equal("1.2.2.0", Info.AssemblyVersion);
            Assert.NotNull(Info.Icon);

            var server = Instances.ComponentServer;
            Assert.NotNull(server.GetCategoryIcon("SoltaRex"));
            Assert.Equal('S', server.GetCategorySymbolName("SoltaRex"));
            Assert.Equal("SC", server.GetCategoryShortName("SoltaRex"));

            var tab = server.ObjectProxies.Where(p => p.Category == "SoltaRex").ToList();
            // Adding or removing a component in the tab changes this count.
            Assert.Equal(31, tab.Count);
            Assert.All(tab, p => Assert.NotNull(p.Icon_24x24));
            // Emitting an object by a component id must produce a Bar.
            Assert.IsType<GH_Bar>(server.EmitObject(new System.Guid("872D29C3-A5C9-4295-982F-F098A1B57332")));
        }

        [Fact]
        public void PlotlyParamsCastTextAndKeepInternalisedData()
        {
            var figureParam = _def.Add(new Param_PlotlyFigure());
            // The layout title is a plain string, and it is kept as given rather than reshaped
            // into a 'text' object.
            Type(figureParam, "{\"data\":[{\"type\":\"bar\",\"y\":[1,2]}],\"layout\":{\"title\":\"T\"}}");
            var toJson = _def.Add(new GH_ToJson());
            toJson.Params.Input[0].AddSource(figureParam);
            var traceParam = _def.Add(new Param_PlotlyTrace());
            Type(traceParam, "{\"type\":\"pie\"}", "{\"type\":\"box\"}");
            var layoutParam = _def.Add(new Param_PlotlyLayout());
            Type(layoutParam, "{\"width\":300}");
            var rejected = _def.Add(new Param_PlotlyFigure());
            Type(rejected, "not json");
            _def.Solve();

            var figure = (PlotlyFigure)Out(figureParam).Single();
            Assert.Equal(J("{'data':[{'type':'bar','y':[1,2]}],'layout':{'title':'T'}}"), Single<GH_String>(toJson).Value);
            // A trace's ToString shows its type in brackets.
            Assert.Equal(new[] { "Plotly Trace [pie]", "Plotly Trace [box]" }, Out(traceParam).Select(t => t.ToString()));
            // Props cast from text hold Json.NET values, so width is compared through ToString.
            Assert.Equal("300", ((PlotlyLayout)Out(layoutParam).Single()).Props["width"].ToString());
            // 'not json' does not cast, so that parameter carries no value.
            Assert.Empty(Out(rejected));

            // Write then Read of each goo gives the same content.
            var chunk = new GH_LooseChunk();
            figure.Write(chunk);
            var readFigure = new PlotlyFigure();
            Assert.True(readFigure.Read(chunk));
            Assert.Equal(figure.ToJson(), readFigure.ToJson());
            var trace = (PlotlyTrace)Out(traceParam).First();
            trace.Write(chunk);
            var readTrace = new PlotlyTrace();
            Assert.True(readTrace.Read(chunk));
            Assert.Equal("pie", readTrace.Props["type"]);
            var layout = (PlotlyLayout)Out(layoutParam).Single();
            layout.Write(chunk);
            var readLayout = new PlotlyLayout();
            Assert.True(readLayout.Read(chunk));
            Assert.Equal(Json(layout.Props), Json(readLayout.Props));
            // Reading from an empty chunk returns false.
            Assert.False(new PlotlyFigure().Read(new GH_LooseChunk()));
        }
    }
}
