/*
 * Checks the obsolete plot components and their upgraders. Old components must still solve, and
 * Document.UpgradeObjects must swap each one for its current counterpart while keeping its
 * position, nickname, incoming and outgoing wires, and the trace it produced. Each upgrade test
 * solves, records the props or figure traces, upgrades, solves again and compares. A change in how
 * an upgrader maps old inputs to new ones therefore shows up as a trace difference.
 */
using System.Drawing;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using SoltaRex.Components.Figure;
using SoltaRex.Components.Plots;
using SoltaRex.Components.Plots.Obsolete;
using SoltaRex.Upgrades;
using Xunit;
using static SoltaRex.Tests.Definition;

namespace SoltaRex.Tests
{
    public class UpgradeTests
    {
        private readonly Definition _def = new Definition();

        /// <summary>
        /// Adds a new parameter of type T and types the values into it, so it can be wired as an
        /// upstream source.
        /// </summary>
        private T Source<T>(params object[] values) where T : IGH_Param, new()
        {
            var source = _def.Add(new T());
            Type(source, values);
            return source;
        }

        /// <summary>
        /// Serialises the props of each trace in figure order, for before-and-after comparison.
        /// </summary>
        private static string Traces(GH_Figure figure) => Json(Single<PlotlyFigure>(figure).Traces.Select(t => t.Props));

        [Fact]
        public void ObsoleteComponentsStillSolve()
        {
            var histogram = _def.Add(new OBSOLETE_GH_Histogram_U1_0_2());
            Type(histogram.Params.Input[0], 1.0, 2.0);
            Type(histogram.Params.Input[1], "H");
            var pie = _def.Add(new OBSOLETE_GH_Pie_U1_0_2());
            Type(pie.Params.Input[0], 1.0, 2.0);
            Type(pie.Params.Input[2], "P");
            var surface = _def.Add(new OBSOLETE_GH_Surface_U1_0_2());
            _def.Numbers(surface.Params.Input[0], new[] { 1.0 }, new[] { 2.0 });
            Type(surface.Params.Input[1], "S");
            var scatter2D = _def.Add(new OBSOLETE_GH_Scatter2D_U1_0_2());
            Type(scatter2D.Params.Input[0], 1.0);
            Type(scatter2D.Params.Input[1], 2.0);
            // On the old Scatter2D, the integer 3 gives mode 'text'.
            Type(scatter2D.Params.Input[3], 3);
            var scatter3D = _def.Add(new OBSOLETE_GH_Scatter3D_U1_0_2());
            for (int i = 0; i < 3; i++) Type(scatter3D.Params.Input[i], 1.0);
            // Nothing is typed into this one, yet it still warns that it is obsolete and gives no
            // output.
            var polyScatter = _def.Add(new OBSOLETE_GH_Scatter2D_U1_2_1());
            _def.Solve();

            // The old Histogram leaves the marker empty when no colour is set.
            Assert.Equal(J("{'type':'histogram','x':[1.0,2.0],'marker':{},'name':'H'}"), Json(Props(histogram)));
            Assert.Equal(J("{'type':'pie','values':[1.0,2.0],'name':'P'}"), Json(Props(pie)));
            Assert.Equal(J("{'type':'surface','z':[[1.0],[2.0]],'colorscale':'Viridis','showscale':true,'name':'S'}"), Json(Props(surface)));
            Assert.Equal(J("{'type':'scatter','x':[1.0],'y':[2.0],'mode':'text','marker':{'size':8.0}}"), Json(Props(scatter2D)));
            Assert.Equal(J("{'type':'scatter3d','x':[1.0],'y':[1.0],'z':[1.0],'mode':'markers','marker':{'size':4.0}}"), Json(Props(scatter3D)));
            Assert.Equal(new[] { "This component is obsolete. Please replace it with Scatter 2D or Poly Fit 2D." }, Warnings(polyScatter));
            Assert.Empty(Out(polyScatter.Params.Output[0]));
        }

        [Fact]
        public void HistogramUpgradeKeepsPlaceWiresAndTrace()
        {
            var old = _def.Add(new OBSOLETE_GH_Histogram_U1_0_2 { NickName = "Old hist" });
            old.Attributes.Pivot = new PointF(40, 60);
            var x = Source<Param_Number>(1.0, 2.0, 2.0, 3.0);
            var bins = Source<Param_Integer>(4);
            var color = Source<Param_Colour>(Color.Red);
            var norm = Source<Param_Integer>(1);
            // Wired into old input 1, which has no counterpart on the new component.
            var name = Source<Param_String>("dropped");
            // Old inputs 0, 2, 3 and 4 should land on new inputs 0 to 3.
            foreach (var (input, source) in new (int, IGH_Param)[] { (0, x), (1, name), (2, bins), (3, color), (4, norm) })
                old.Params.Input[input].AddSource(source);
            var figure = _def.Add(new GH_Figure());
            figure.Params.Input[0].AddSource(old.Params.Output[0]);
            _def.Solve();
            // These props still carry 'name' from the old input 1.
            var before = Props(old);

            // UpgradeObjects returns how many objects it replaced.
            Assert.Equal(1, _def.Document.UpgradeObjects());
            var upgraded = _def.Document.Objects.OfType<GH_Histogram>().Single();
            Assert.DoesNotContain(old, _def.Document.Objects);
            Assert.Equal(new PointF(40, 60), upgraded.Attributes.Pivot);
            Assert.Equal("Old hist", upgraded.NickName);
            // Each new input keeps exactly the source of its old counterpart, in order X, bins,
            // colour, norm.
            Assert.Equal(new IGH_Param[] { x, bins, color, norm }, upgraded.Params.Input.Select(p => p.Sources.Single()));
            Assert.Equal(upgraded.Params.Output[0], figure.Params.Input[0].Sources.Single());
            // The dropped name source no longer feeds anything.
            Assert.Empty(name.Recipients);

            _def.Solve();
            // The only change to the trace is the missing 'name' key.
            Assert.Equal(Json(before.Where(p => p.Key != "name").ToDictionary(p => p.Key, p => p.Value)), Json(Props(upgraded)));
            Assert.Equal("[" + Json(Props(upgraded)) + "]", Traces(figure));
        }

        [Fact]
        public void Scatter2DUpgradesInTwoStepsAndKeepsItsExtras()
        {
            var old = _def.Add(new OBSOLETE_GH_Scatter2D_U1_0_2());
            old.Params.Input[0].AddSource(Source<Param_Number>(1.0, 2.0));
            old.Params.Input[1].AddSource(Source<Param_Number>(3.0, 4.0));
            var figure = _def.Add(new GH_Figure());
            figure.Params.Input[0].AddSource(old.Params.Output[0]);

            var extras = _def.Add(new OBSOLETE_GH_Scatter2D_U1_2_1());
            var variable = (IGH_VariableParameterComponent)extras;
            // Registers three extras at indexes 6 to 8 on the old component, as the canvas would.
            for (int i = 6; i < 9; i++) extras.Params.RegisterInputParam(variable.CreateParameter(GH_ParameterSide.Input, i), i);
            var template = Source<Param_String>("%{y}");
            extras.Params.Input[6].AddSource(template);
            _def.Solve();
            var before = Traces(figure);

            // Three upgrades for two components: the oldest Scatter2D goes through the
            // intermediate obsolete version before reaching the current one.
            Assert.Equal(3, _def.Document.UpgradeObjects());
            var scatters = _def.Document.Objects.OfType<GH_Scatter2D>().ToList();
            Assert.Equal(2, scatters.Count);
            // No hidden-exposure object remains after the upgrades.
            Assert.DoesNotContain(_def.Document.Objects, o => o.Exposure == GH_Exposure.hidden);
            Assert.Equal("Hover Template", scatters[1].Params.Input[6].Name);
            Assert.Equal(template, scatters[1].Params.Input[6].Sources.Single());

            _def.Solve();
            Assert.Equal(before, Traces(figure));
        }

        [Fact]
        public void PieSurfaceAndScatter3DUpgradesKeepTheirTraces()
        {
            var pie = _def.Add(new OBSOLETE_GH_Pie_U1_0_2());
            pie.Params.Input[0].AddSource(Source<Param_Number>(1.0, 2.0));
            pie.Params.Input[1].AddSource(Source<Param_String>("a", "b"));
            pie.Params.Input[3].AddSource(Source<Param_Boolean>(true));
            var surface = _def.Add(new OBSOLETE_GH_Surface_U1_0_2());
            _def.Numbers(surface.Params.Input[0], new[] { 1.0, 2.0 }, new[] { 3.0, 4.0 });
            surface.Params.Input[2].AddSource(Source<Param_String>("Jet"));
            surface.Params.Input[3].AddSource(Source<Param_Boolean>(false));
            var scatter = _def.Add(new OBSOLETE_GH_Scatter3D_U1_0_2());
            // Gives x = [0, 1], y = [1, 2] and z = [2, 3].
            for (int i = 0; i < 3; i++) scatter.Params.Input[i].AddSource(Source<Param_Number>(i, i + 1.0));
            scatter.Params.Input[5].AddSource(Source<Param_Colour>(Color.Blue));
            var figure = _def.Add(new GH_Figure());
            // Wired in another order than the document's, so the upgrades must keep each wire's place.
            foreach (var old in new GH_Component[] { scatter, pie, surface })
                figure.Params.Input[0].AddSource(old.Params.Output[0]);
            _def.Solve();
            var before = Traces(figure);

            Assert.Equal(3, _def.Document.UpgradeObjects());
            // Maps each wire back to the component that owns it; after the upgrades, the order
            // must still be scatter, pie, surface.
            Assert.Equal(new[] { typeof(GH_Scatter3D), typeof(GH_Pie), typeof(GH_Surface) },
                figure.Params.Input[0].Sources.Select(s => _def.Document.Objects.OfType<GH_Component>().Single(c => c.Params.Output.Contains(s)).GetType()));
            _def.Solve();
            Assert.Equal(before, Traces(figure));
        }

        [Fact]
        public void UpgradersTakeOnlyComponents()
        {
            // A parameter is not a component, so the upgrader returns null and nothing is
            // replaced.
            Assert.Null(new GH_PieUpgrader_To_1_1_0().Upgrade(_def.Add(new Param_Number()), _def.Document));
            Assert.Equal(0, _def.Document.UpgradeObjects());
        }
    }
}
