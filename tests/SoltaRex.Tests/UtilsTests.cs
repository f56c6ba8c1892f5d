/*
 * Tests the colorscale builder, the colorscale preset list and how a heatmap takes either one on
 * its input 3 as its colorscale. Each test adds components to its own Definition, wires inputs,
 * solves once and then reads outputs, runtime errors or the heatmap's properties.
 */
using System.Drawing;
using System.Globalization;
using System.Linq;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using SoltaRex.Components.Plots;
using SoltaRex.Components.Utils;
using Xunit;
using static SoltaRex.Tests.Definition;

namespace SoltaRex.Tests
{
    public class UtilsTests
    {
        private readonly Definition _def = new Definition();

        /// <summary>
        /// With no stops given, input 1 stays empty, which is the case where the builder spreads
        /// the colours evenly.
        /// </summary>
        private GH_ColorscaleBuilder Builder(object[] colors, params object[] stops)
        {
            var builder = _def.Add(new GH_ColorscaleBuilder());
            Type(builder.Params.Input[0], colors);
            Type(builder.Params.Input[1], stops);
            return builder;
        }

        [Fact]
        public void ColorscaleBuilderSpreadsOrPlacesTheColours()
        {
            // Three colours with no stops land at 0, 0.5 and 1, a step of 1 / (3 - 1). The blue
            // with alpha 128 is written as rgba with alpha 128 / 255 ≈ 0.502, while opaque colours
            // are written as hex.
            var even = Builder(new object[] { Color.Red, Color.FromArgb(128, 0, 0, 255), Color.White });
            // Two equal stops pass because stops only need to be non-decreasing, not strictly
            // increasing.
            var placed = Builder(new object[] { Color.Red, Color.Blue }, 0.2, 0.2);
            var heatmap = _def.Add(new GH_Heatmap());
            Type(heatmap.Params.Input[0], 1.0, 2.0);
            heatmap.Params.Input[3].AddSource(even.Params.Output[0]);
            _def.Solve();
            Assert.Equal(J("[[0.0,'#FF0000'],[0.5,'rgba(0,0,255,0.502)'],[1.0,'#FFFFFF']]"), Single<GH_String>(even).Value);
            Assert.Equal(J("[[0.2,'#FF0000'],[0.2,'#0000FF']]"), Single<GH_String>(placed).Value);
            // The heatmap's colorscale property, serialised back to JSON, must equal the builder's
            // string exactly.
            Assert.Equal(Single<GH_String>(even).Value, Json(Props(heatmap)["colorscale"]));

            // A culture with a decimal comma writes the same alpha.
            var culture = CultureInfo.CurrentCulture;
            // Re-solving under a culture that uses a decimal comma checks that the alpha is still
            // formatted with a point.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                _def.Solve();
                Assert.Equal(J("[[0.0,'#FF0000'],[0.5,'rgba(0,0,255,0.502)'],[1.0,'#FFFFFF']]"), Single<GH_String>(even).Value);
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void ColorscaleBuilderRejectsBadColoursAndStops()
        {
            // Each builder carries one fault, and all of them are solved in one pass. Each must
            // report only its own message and output nothing: one colour, one stop for two
            // colours, 1.5 above the range, and 0.6 followed by 0.4.
            var cases = new[]
            {
                (Builder(new object[] { Color.Red }), "Provide at least two colors."),
                (Builder(new object[] { Color.Red, Color.Blue }, 0.0), "Stops count must match Colors count."),
                (Builder(new object[] { Color.Red, Color.Blue }, 0.0, 1.5), "Stops must be between 0 and 1."),
                (Builder(new object[] { Color.Red, Color.Blue }, 0.6, 0.4), "Stops must be non-decreasing."),
            };
            _def.Solve();
            foreach (var (builder, error) in cases)
            {
                Assert.Equal(new[] { error }, Errors(builder));
                Assert.Empty(Out(builder.Params.Output[0]));
            }
        }

        [Fact]
        public void ColorscalePresetFeedsItsNameToAHeatmap()
        {
            var presets = _def.Add(new GH_ColorscaleValueList());
            Assert.Equal(16, presets.ListItems.Count);
            Assert.Equal(GH_ValueListMode.DropDown, presets.ListMode);
            // The preset is picked by name, so the test does not depend on where Jet sits in the
            // list.
            presets.SelectItem(presets.ListItems.FindIndex(i => i.Name == "Jet"));
            var heatmap = _def.Add(new GH_Heatmap());
            Type(heatmap.Params.Input[0], 1.0, 2.0);
            heatmap.Params.Input[3].AddSource(presets);
            _def.Solve();
            // A preset reaches the heatmap as its plain name, not as a stop array.
            Assert.Equal("Jet", Props(heatmap)["colorscale"]);
        }

        [Fact]
        public void ColorscalePresetsReplaceOnlyTheStartingItems()
        {
            // Removing an item before the list joins the document shows that a list which already
            // has items is kept as it is; it ends with 15.
            var edited = new GH_ColorscaleValueList();
            edited.ListItems.RemoveAt(0);
            _def.Add(edited);
            Assert.Equal(15, edited.ListItems.Count);

            // A list emptied before it joins the document is filled again, with Viridis selected.
            var fresh = new GH_ColorscaleValueList();
            fresh.ListItems.Clear();
            _def.Add(fresh);
            Assert.Equal("Viridis", fresh.ListItems.Single(i => i.Selected).Name);
        }
    }
}
