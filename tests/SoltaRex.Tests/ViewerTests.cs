/*
 * Shows a viewer on a real canvas and checks that its WebBrowser overlay tracks the viewer's view
 * area through zoom, pan, resizing, a double-click reset and removal. It also checks that the
 * overlay's page is the wired figure's HTML, or empty when no figure is wired.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.GUI.Canvas;
using SoltaRex.Components.Figure;
using SoltaRex.Components.Plots;
using SoltaRex.Components.Viewer;
using Xunit;
using static SoltaRex.Tests.Definition;

namespace SoltaRex.Tests
{
    /// <summary>Runs under Xvfb: the canvas is a real window.</summary>
    public class ViewerTests
    {
        private readonly Definition _def = new Definition();

        /// <summary>
        /// Exposes the canvas's protected double-click handler so a test can send a double-click at
        /// a control point.
        /// </summary>
        private class Canvas : GH_Canvas
        {
            public void DoubleClickAt(int x, int y) => OnMouseDoubleClick(new MouseEventArgs(MouseButtons.Left, 2, x, y, 0));
        }

        private Canvas Show(Form form)
        {
            var canvas = new Canvas { Dock = DockStyle.Fill, Document = _def.Document };
            form.ClientSize = new Size(900, 700);
            form.Controls.Add(canvas);
            form.Show();
            // Canvas point (x, y) shows at control point (x / 2 + 40, y / 2 + 10).
            canvas.Viewport.Zoom = 0.5f;
            canvas.Viewport.Tx = 40;
            canvas.Viewport.Ty = 10;
            canvas.Refresh();
            return canvas;
        }

        [Fact]
        public void ViewerKeepsTheFigurePageOverItsViewArea()
        {
            var bar = _def.Add(new GH_Bar());
            Type(bar.Params.Input[0], "a", "b");
            Type(bar.Params.Input[1], 1.0, 2.0);
            var figure = _def.Add(new GH_Figure());
            figure.Params.Input[0].AddSource(bar.Params.Output[0]);
            var viewer = _def.Add(new GH_Viewer());
            // The viewer is itself the parameter that takes the figure's output.
            viewer.AddSource(figure.Params.Output[0]);
            viewer.Attributes.Pivot = new PointF(100, 50);
            _def.Solve();

            using (var form = new Form())
            {
                var canvas = Show(form);
                // The view area is the 500 by 404 frame less its border and drag strip: (106, 80) 488 by 368.
                var overlay = canvas.Controls.OfType<WebBrowser>().Single();
                // The view area's corner (106, 80) maps to (106 / 2 + 40, 80 / 2 + 10) = (93, 50),
                // and its size 488 by 368 halves to 244 by 184.
                Assert.Equal(new Rectangle(93, 50, 244, 184), overlay.Bounds);
                Assert.True(overlay.Visible);
                Assert.Equal(Single<PlotlyFigure>(figure).ToHtml(), viewer.PageHtml);

                // A double-click on the drag strip of a resized frame brings back the default size.
                viewer.Attributes.Bounds = new RectangleF(100, 50, 300, 200);
                canvas.Refresh();
                // The view area sits 6 and 30 in from the frame corner and is 12 narrower and 36
                // shorter than the frame. A 300 by 200 frame therefore gives 288 by 164, which
                // halves to 144 by 82.
                Assert.Equal(new Rectangle(93, 50, 144, 82), overlay.Bounds);
                // Control point (120, 45) maps back to canvas point ((120 - 40) * 2, (45 - 10) *
                // 2) = (160, 70). That point lies in the drag strip between y 50 and 80.
                canvas.DoubleClickAt(120, 45);
                Assert.Equal(new SizeF(500, 404), viewer.Attributes.Bounds.Size);
                Assert.Equal(new Rectangle(93, 50, 244, 184), overlay.Bounds);

                // Panned off screen, the overlay hides.
                canvas.Viewport.Tx = -2000;
                canvas.Refresh();
                Assert.False(overlay.Visible);

                // Removing the viewer from the document also removes its overlay from the canvas.
                _def.Document.RemoveObject(viewer, false);
                Assert.Empty(canvas.Controls.OfType<WebBrowser>());
            }
        }

        [Fact]
        public void ViewerWithoutAFigureShowsAnEmptyPage()
        {
            var viewer = _def.Add(new GH_Viewer());
            _def.Solve();
            using (var form = new Form())
            {
                Show(form);
                Assert.Equal(string.Empty, viewer.PageHtml);
            }
        }
    }
}
