/*
 * Checks each plot component's trace by solving it on a shared Definition and comparing its props
 * with an exact JSON string, so both values and key order are fixed. Inputs are addressed by
 * index. The tests also pin the bad-input behaviour: the exact message, whether it is a warning or
 * an error, and that the output then stays empty. Tree inputs are filled one branch per array
 * through Numbers and Texts. AddExtras grows variable-parameter components the way the canvas
 * does, before their extra inputs are typed.
 */
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using SoltaRex.Components.Plots;
using Xunit;
using static SoltaRex.Tests.Definition;

namespace SoltaRex.Tests
{
    public class PlotTests
    {
        /// <summary>
        /// xUnit creates a new instance per test, so each test gets its own Definition.
        /// </summary>
        private readonly Definition _def = new Definition();

        [Fact]
        public void BarMakesAHorizontalColouredTrace()
        {
            var bar = _def.Add(new GH_Bar());
            Type(bar.Params.Input[0], "a", "b");
            Type(bar.Params.Input[1], 1.0, 2.5);
            Type(bar.Params.Input[2], "Sales");
            // The integer 1 gives orientation 'h'; with nothing typed, Bar emits 'v'.
            Type(bar.Params.Input[3], 1);
            // Color.Red is written as 'rgb(255,0,0)', so alpha is not emitted.
            Type(bar.Params.Input[4], Color.Red);
            _def.Solve();
            Assert.Equal(J("{'type':'bar','x':['a','b'],'y':[1.0,2.5],'orientation':'h','marker':{'color':'rgb(255,0,0)'},'name':'Sales'}"),
                Json(Props(bar)));
        }

        [Fact]
        public void BoxShowsAllPointsInItsColour()
        {
            var box = _def.Add(new GH_Box());
            Type(box.Params.Input[0], 1.0, 2.0, 4.0);
            Type(box.Params.Input[1], "B");
            // A text triple is wrapped as rgb(0,128,0), just like a Color value.
            Type(box.Params.Input[2], "0,128,0");
            // True turns on boxpoints 'all'.
            Type(box.Params.Input[3], true);
            _def.Solve();
            Assert.Equal(J("{'type':'box','y':[1.0,2.0,4.0],'boxpoints':'all','marker':{'color':'rgb(0,128,0)'},'name':'B'}"),
                Json(Props(box)));
        }

        [Fact]
        public void HeatmapFoldsTheFlatListIntoRows()
        {
            var heatmap = _def.Add(new GH_Heatmap());
            Type(heatmap.Params.Input[0], 1.0, 2.0, 3.0, 4.0, 5.0, 6.0);
            // Row length is the value count divided by the row count: 6 / 2 = 3, giving
            // [[1,2,3],[4,5,6]].
            Type(heatmap.Params.Input[1], 2);
            _def.Solve();
            Assert.Equal(J("{'type':'heatmap','z':[[1.0,2.0,3.0],[4.0,5.0,6.0]],'colorscale':'Viridis','showscale':true}"),
                Json(Props(heatmap)));
        }

        [Fact]
        public void HeatmapRejectsARowCountThatDoesNotDivideZ()
        {
            var heatmap = _def.Add(new GH_Heatmap());
            Type(heatmap.Params.Input[0], 1.0, 2.0, 3.0, 4.0, 5.0, 6.0);
            // Neither 4 nor 0 divides six values into whole rows, and both report the same error.
            foreach (var rows in new[] { 4, 0 })
            {
                // Retyping and solving the same component again checks that the error is raised on
                // every solve, not only the first.
                Type(heatmap.Params.Input[1], rows);
                _def.Solve();
                Assert.Equal(new[] { "Z count must be divisible by Rows." }, Errors(heatmap));
                Assert.Empty(Out(heatmap.Params.Output[0]));
            }
        }

        [Fact]
        public void ColorscaleTextIsAJsonScaleANameOrFallsBackToViridis()
        {
            var surface = _def.Add(new GH_Surface());
            // Two branches become two rows of Z.
            _def.Numbers(surface.Params.Input[0], new[] { 1.0, 2.0 }, new[] { 3.0, 4.0 });
            // A JSON array string is parsed into a nested array rather than kept as text.
            Type(surface.Params.Input[1], "[[0,\"#000\"],[1,\"#fff\"]]");
            _def.Solve();
            Assert.Equal(J("[[0,'#000'],[1,'#fff']]"), Json(Props(surface)["colorscale"]));

            // A plain name is trimmed and then passed through as a string.
            Type(surface.Params.Input[1], "  Jet ");
            _def.Solve();
            Assert.Equal("Jet", Props(surface)["colorscale"]);

            // Unlike a bare name, this text is read as a JSON scale. It fails to parse, so the
            // trace falls back to 'Viridis' with a warning.
            Type(surface.Params.Input[1], "[[0,");
            _def.Solve();
            Assert.Equal("Viridis", Props(surface)["colorscale"]);
            Assert.Equal(new[] { "Colorscale JSON is invalid. Falling back to Viridis." }, Warnings(surface));
        }

        [Fact]
        public void HistogramSetsBinsNormAndColour()
        {
            var histogram = _def.Add(new GH_Histogram());
            Type(histogram.Params.Input[0], 1.0, 2.0, 2.0, 3.0);
            // Bins 3 becomes nbinsx, and norm 2 becomes histnorm 'density'.
            Type(histogram.Params.Input[1], 3);
            Type(histogram.Params.Input[2], Color.Blue);
            Type(histogram.Params.Input[3], 2);
            _def.Solve();
            Assert.Equal(J("{'type':'histogram','x':[1.0,2.0,2.0,3.0],'nbinsx':3,'histnorm':'density','marker':{'color':'rgb(0,0,255)'}}"),
                Json(Props(histogram)));

            // No bins and a Norm past the named values leave both keys to Plotly.
            Type(histogram.Params.Input[1], 0);
            Type(histogram.Params.Input[3], 7);
            _def.Solve();
            // The colour input was left as typed, so the marker colour survives the second solve.
            Assert.Equal(J("{'type':'histogram','x':[1.0,2.0,2.0,3.0],'marker':{'color':'rgb(0,0,255)'}}"), Json(Props(histogram)));
        }

        [Fact]
        public void PieWithLabelsAsADonut()
        {
            var pie = _def.Add(new GH_Pie());
            Type(pie.Params.Input[0], 1.0, 2.0, 3.0);
            Type(pie.Params.Input[1], "a", "b", "c");
            // True turns the pie into a donut, with hole 0.4.
            Type(pie.Params.Input[2], true);
            _def.Solve();
            Assert.Equal(J("{'type':'pie','values':[1.0,2.0,3.0],'labels':['a','b','c'],'hole':0.4}"), Json(Props(pie)));
        }

        [Fact]
        public void ViolinWithoutBoxWithPoints()
        {
            var violin = _def.Add(new GH_Violin());
            Type(violin.Params.Input[0], 1.0, 2.0, 3.0);
            Type(violin.Params.Input[1], "V");
            // Violin puts its colour in fillcolor rather than in a marker.
            Type(violin.Params.Input[2], Color.FromArgb(10, 20, 30));
            // False hides the inner box, and the next input's true shows all points.
            Type(violin.Params.Input[3], false);
            Type(violin.Params.Input[4], true);
            _def.Solve();
            Assert.Equal(J("{'type':'violin','y':[1.0,2.0,3.0],'box':{'visible':false},'points':'all','fillcolor':'rgb(10,20,30)','name':'V'}"),
                Json(Props(violin)));
        }

        [Fact]
        public void ParallelCategoriesMakesADimensionABranch()
        {
            var parcats = _def.Add(new GH_ParallelCategories());
            // Each branch becomes one dimension. The second branch has no label typed, so it is
            // emitted as '{1}'.
            _def.Texts(parcats.Params.Input[0], new[] { "a", "b", "a" }, new[] { "x", "x", "y" });
            Type(parcats.Params.Input[1], "First");
            _def.Solve();
            // With no colour values given, the line colour is each value's index: 0, 1, 2 for
            // three values. The arrangement is 'fixed'.
            Assert.Equal(J("{'type':'parcats','dimensions':[{'label':'First','values':['a','b','a']},{'label':'{1}','values':['x','x','y']}]," +
                "'line':{'color':[0.0,1.0,2.0],'colorscale':'Viridis','showscale':true},'arrangement':'fixed'}"), Json(Props(parcats)));
        }

        [Fact]
        public void ParallelCoordinatesColoursByTheGivenValues()
        {
            var parcoords = _def.Add(new GH_ParallelCoordinates());
            _def.Numbers(parcoords.Params.Input[0], new[] { 1.0, 2.0 }, new[] { 3.0, 4.0 });
            // The third input supplies one colour value per individual. The second input is left
            // unset, so both dimensions fall back to '{0}' and '{1}'.
            Type(parcoords.Params.Input[2], 10.0, 20.0);
            _def.Solve();
            Assert.Equal(J("{'type':'parcoords','dimensions':[{'label':'{0}','values':[1.0,2.0]},{'label':'{1}','values':[3.0,4.0]}]," +
                "'line':{'color':[10.0,20.0],'colorscale':'Viridis','showscale':true}}"), Json(Props(parcoords)));
        }

        [Fact]
        public void TreeComponentsRejectUnequalBranches()
        {
            var parcats = _def.Add(new GH_ParallelCategories());
            // The second branch has two values against three in the first, which produces the
            // 'expected 3, got 2' message naming branch 1.
            _def.Texts(parcats.Params.Input[0], new[] { "a", "b", "a" }, new[] { "x", "y" });
            var parcoords = _def.Add(new GH_ParallelCoordinates());
            _def.Numbers(parcoords.Params.Input[0], new[] { 1.0, 2.0, 3.0 }, new[] { 4.0, 5.0 });
            var splom = _def.Add(new GH_Splom());
            _def.Numbers(splom.Params.Input[0], new[] { 1.0, 2.0, 3.0 }, new[] { 4.0, 5.0 });
            var surface = _def.Add(new GH_Surface());
            _def.Numbers(surface.Params.Input[0], new[] { 1.0, 2.0, 3.0 }, new[] { 4.0, 5.0 });
            _def.Solve();

            // Parallel categories and coordinates report this as a warning, while Splom reports it
            // as an error. Surface has its own message.
            const string unequal = "Branch 1: all branches must have the same number of values (expected 3, got 2).";
            Assert.Equal(new[] { unequal }, Warnings(parcats));
            Assert.Equal(new[] { unequal }, Warnings(parcoords));
            Assert.Equal(new[] { unequal }, Errors(splom));
            Assert.Equal(new[] { "All Z branches must have the same number of values (rectangular matrix required)." }, Errors(surface));
            // Whether warned or errored, none of the four produces output.
            Assert.All(new IGH_Component[] { parcats, parcoords, splom, surface }, c => Assert.Empty(Out(c.Params.Output[0])));
        }

        [Fact]
        public void PointClusteringMakesATraceAndAHullPerBranch()
        {
            var cluster = _def.Add(new GH_PointClustering3D());
            // X, Y and Z each get the same two branches, {0, 1} and {2}.
            for (int i = 0; i < 3; i++)
                _def.Numbers(cluster.Params.Input[i], new[] { 0.0, 1.0 }, new[] { 2.0 });
            Type(cluster.Params.Input[3], "A");
            // The fourth input is left unset.
            Type(cluster.Params.Input[5], Color.Red);
            Type(cluster.Params.Input[6], true);
            _def.Solve();
            var traces = Out(cluster.Params.Output[0]).Cast<PlotlyTrace>().ToArray();
            // Each branch gives a scatter3d followed by its mesh3d hull. The second branch, with
            // no name typed, is called '{1}'.
            Assert.Equal(new[] { "scatter3d:A", "mesh3d:A hull", "scatter3d:{1}", "mesh3d:{1} hull" },
                traces.Select(t => t.Props["type"] + ":" + t.Props["name"]));
            // The single colour reaches only the first branch; the marker in the second branch has
            // no colour.
            Assert.Equal(J("{'size':4.0,'color':'rgb(255,0,0)'}"), Json(traces[0].Props["marker"]));
            // The hull reuses the branch's points, with alphahull 7, opacity 0.1 and no legend
            // entry, and is named after the trace with ' hull' appended.
            Assert.Equal(J("{'type':'mesh3d','x':[0.0,1.0],'y':[0.0,1.0],'z':[0.0,1.0],'alphahull':7.0,'opacity':0.1,'name':'A hull','showlegend':false,'color':'rgb(255,0,0)'}"),
                Json(traces[1].Props));
            Assert.Equal(J("{'size':4.0}"), Json(traces[2].Props["marker"]));
        }

        [Fact]
        public void PointClusteringRejectsMismatchedTrees()
        {
            var branches = _def.Add(new GH_PointClustering3D());
            // X has two branches while Y and Z have one, so the branch counts differ.
            _def.Numbers(branches.Params.Input[0], new[] { 0.0 }, new[] { 1.0 });
            _def.Numbers(branches.Params.Input[1], new[] { 0.0 });
            _def.Numbers(branches.Params.Input[2], new[] { 0.0 });
            var lengths = _def.Add(new GH_PointClustering3D());
            // The branch counts match, but branch 1 holds two X values against one Y and one Z.
            _def.Numbers(lengths.Params.Input[0], new[] { 0.0 }, new[] { 1.0, 2.0 });
            _def.Numbers(lengths.Params.Input[1], new[] { 0.0 }, new[] { 1.0 });
            _def.Numbers(lengths.Params.Input[2], new[] { 0.0 }, new[] { 1.0 });
            _def.Solve();
            Assert.Equal(new[] { "X, Y and Z trees must have the same number of branches." }, Warnings(branches));
            Assert.Equal(new[] { "Branch 1: X, Y and Z must have the same number of values." }, Warnings(lengths));
            // Only the length-mismatch case has its output checked here.
            Assert.Empty(Out(lengths.Params.Output[0]));
        }

        [Fact]
        public void PolyFitFitsTheCurveAndReportsRSquared()
        {
            var fit = _def.Add(new GH_PolyFit2D());
            // The points lie exactly on y = x² + 1 (0→1, 1→2, 2→5, 3→10), so the default degree-2
            // fit is exact and R² is 1.
            Type(fit.Params.Input[0], 0.0, 1.0, 2.0, 3.0);
            Type(fit.Params.Input[1], 1.0, 2.0, 5.0, 10.0);
            Type(fit.Params.Input[8], true);
            Type(fit.Params.Input[10], "g");
            _def.Solve();
            var traces = Out(fit.Params.Output[0]).Cast<PlotlyTrace>().ToArray();
            Assert.Equal(J("{'type':'scatter','x':[0.0,1.0,2.0,3.0],'y':[1.0,2.0,5.0,10.0],'mode':'markers','marker':{'size':8.0},'legendgroup':'g'}"),
                Json(traces[0].Props));
            // R² is shown in the trace name to three decimals.
            Assert.Equal("Poly Fit (R²=1.000)", traces[1].Props["name"]);
            var fitYs = (System.Collections.Generic.List<double>)traces[1].Props["y"];
            // The fitted curve is sampled at 200 points. The last sample is x = 3, where the fit
            // gives 10.
            Assert.Equal(200, fitYs.Count);
            Assert.Equal(10.0, fitYs.Last(), 6);
            // The second output carries R² as a number.
            Assert.Equal(1.0, Single<GH_Number>(fit, 1).Value, 9);

            // Fit Only drops the scatter trace but keeps the fit.
            Type(fit.Params.Input[6], true);
            _def.Solve();
            // Only the fit trace is left, drawn as 'lines'.
            Assert.Equal(new object[] { "lines" }, Out(fit.Params.Output[0]).Cast<PlotlyTrace>().Select(t => t.Props["mode"]));

            // Two points can't take the default degree 2, nor any a negative one.
            var few = _def.Add(new GH_PolyFit2D());
            Type(few.Params.Input[0], 0.0, 1.0);
            Type(few.Params.Input[1], 1.0, 2.0);
            // Degree must be below the point count, so two points allow degree 0 or 1 only. Both 2
            // and -1 fail with one message.
            foreach (var degree in new[] { 2, -1 })
            {
                Type(few.Params.Input[5], degree);
                _def.Solve();
                Assert.Equal(new[] { "Degree must be at least 0 and less than the number of points." }, Errors(few));
                Assert.Empty(Out(few.Params.Output[0]));
            }
        }

        [Fact]
        public void ScattersRejectListsOfUnequalLength()
        {
            var fit = _def.Add(new GH_PolyFit2D());
            var scatter2D = _def.Add(new GH_Scatter2D());
            var scatter3D = _def.Add(new GH_Scatter3D());
            foreach (var component in new GH_Component[] { fit, scatter2D, scatter3D })
            {
                // Each component gets two X values but only one Y.
                Type(component.Params.Input[0], 1.0, 2.0);
                Type(component.Params.Input[1], 1.0);
            }
            // Scatter3D's Z matches X, so only Y is short.
            Type(scatter3D.Params.Input[2], 1.0, 2.0);
            _def.Solve();
            Assert.Equal(new[] { "X and Y lists must have the same length." }, Errors(fit));
            Assert.Equal(new[] { "X and Y lists must have the same length." }, Errors(scatter2D));
            Assert.Equal(new[] { "X, Y and Z lists must have the same length." }, Errors(scatter3D));
        }

        /// <summary>Adds every extra input the component offers at the end, as the canvas's "+" does.</summary>
        private static void AddExtras(GH_Component component)
        {
            // The loop stops at the first index where the component refuses an insert.
            var variable = (IGH_VariableParameterComponent)component;
            for (int i = component.Params.Input.Count; variable.CanInsertParameter(GH_ParameterSide.Input, i); i++)
                component.Params.RegisterInputParam(variable.CreateParameter(GH_ParameterSide.Input, i), i);
            // Called once, after all inserts; the extra input names asserted later are read after
            // this call.
            variable.VariableParameterMaintenance();
        }

        [Fact]
        public void Scatter2DTakesHoverTemplateCustomDataAndLegendGroup()
        {
            var scatter = _def.Add(new GH_Scatter2D());
            AddExtras(scatter);
            // There are six base inputs, so the extras start at index 6.
            Assert.Equal(new[] { "Hover Template", "Custom Data", "Legend Group" }, scatter.Params.Input.Skip(6).Select(p => p.Name));
            Type(scatter.Params.Input[0], 1.0, 2.0);
            Type(scatter.Params.Input[1], 3.0, 4.0);
            // The integer 2 on the fourth input shows up as mode 'lines+markers'.
            Type(scatter.Params.Input[3], 2);
            Type(scatter.Params.Input[6], "%{customdata[0]}");
            // Each custom data item becomes a one-element row: 'p' becomes ['p'].
            Type(scatter.Params.Input[7], "p", "q");
            Type(scatter.Params.Input[8], "g");
            _def.Solve();
            Assert.Equal(J("{'type':'scatter','x':[1.0,2.0],'y':[3.0,4.0],'mode':'lines+markers','marker':{'size':8.0}," +
                "'hovertemplate':'%{customdata[0]}','customdata':[['p'],['q']],'legendgroup':'g'}"), Json(Props(scatter)));
            // Nothing can be added after the three extras.
            Assert.False(((IGH_VariableParameterComponent)scatter).CanInsertParameter(GH_ParameterSide.Input, 9));

            // Custom data that no template shows is only warned about.
            Type(scatter.Params.Input[6]);
            _def.Solve();
            Assert.Equal(new[] { "Custom Data is connected but no Hover Template is set. Use %{customdata[0]} in the HT input to display it." },
                Warnings(scatter));
        }

        [Fact]
        public void Scatter3DTakesHoverTemplateAndCustomData()
        {
            var scatter = _def.Add(new GH_Scatter3D());
            AddExtras(scatter);
            // The seven base inputs plus two extras make nine; Scatter3D has no Legend Group
            // extra.
            Assert.Equal(9, scatter.Params.Input.Count);
            Type(scatter.Params.Input[0], 1.0, 2.0);
            Type(scatter.Params.Input[1], 3.0, 4.0);
            Type(scatter.Params.Input[2], 5.0, 6.0);
            Type(scatter.Params.Input[5], Color.Lime);
            Type(scatter.Params.Input[7], "%{customdata[0]}");
            Type(scatter.Params.Input[8], "p", "q");
            _def.Solve();
            Assert.Equal(J("{'type':'scatter3d','x':[1.0,2.0],'y':[3.0,4.0],'z':[5.0,6.0],'mode':'markers','marker':{'size':4.0,'color':'rgb(0,255,0)'}," +
                "'hovertemplate':'%{customdata[0]}','customdata':[['p'],['q']]}"), Json(Props(scatter)));

            // Only the last extra can be removed, so Custom Data never takes Hover Template's place.
            var variable = (IGH_VariableParameterComponent)scatter;
            Assert.False(variable.CanRemoveParameter(GH_ParameterSide.Input, 7));
            Assert.True(variable.CanRemoveParameter(GH_ParameterSide.Input, 8));
        }

        [Fact]
        public void SplomLabelsIndividualsWhenThereIsOneLabelEach()
        {
            var splom = _def.Add(new GH_Splom());
            // Two branches give two dimensions. The labels name the dimensions and the texts name
            // the two individuals.
            _def.Numbers(splom.Params.Input[0], new[] { 1.0, 2.0 }, new[] { 3.0, 4.0 });
            Type(splom.Params.Input[1], "w", "h");
            Type(splom.Params.Input[2], "p", "q");
            _def.Solve();
            // The hover template appears here, with text set one label per individual, and shows
            // each point's text and both axis values.
            Assert.Equal(J("{'type':'splom','dimensions':[{'label':'w','values':[1.0,2.0]},{'label':'h','values':[3.0,4.0]}],'marker':{'size':4.0}," +
                "'diagonal':{'visible':true},'text':['p','q'],'hovertemplate':'<b>%{text}</b><br>%{xaxis.title.text}: %{x}<br>%{yaxis.title.text}: %{y}<extra></extra>'}"),
                Json(Props(splom)));
        }

        [Fact]
        public void SurfaceTakesBranchesAsRows()
        {
            var surface = _def.Add(new GH_Surface());
            _def.Numbers(surface.Params.Input[0], new[] { 1.0, 2.0, 3.0 }, new[] { 4.0, 5.0, 6.0 });
            // False sets showscale to false.
            Type(surface.Params.Input[2], false);
            _def.Solve();
            Assert.Equal(J("{'type':'surface','z':[[1.0,2.0,3.0],[4.0,5.0,6.0]],'colorscale':'Viridis','showscale':false}"), Json(Props(surface)));

            // With nothing typed, the Z tree is empty and the component reports an error.
            var empty = _def.Add(new GH_Surface());
            _def.Solve();
            Assert.Equal(new[] { "Z tree is empty." }, Errors(empty));
        }
    }
}
