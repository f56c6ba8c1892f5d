using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;

namespace SoltaRex.Components.Viewer
{
    /// <summary>
    /// Shows the first figure it receives on the canvas: its frame is a PlotlyViewerAttributes, and a
    /// browser overlay on the canvas control holds the figure's HTML page over the frame's view area.
    /// </summary>
    public class GH_Viewer : GH_Param<PlotlyFigure>
    {
        private WebBrowser _overlay;

        public GH_Viewer() : base("Viewer", "Viewer",
            "Shows a Plotly figure on the canvas.",
            "SoltaRex", "Viewer", GH_ParamAccess.item)
        { }

        protected override Bitmap Icon => Properties.Resources.Viewer;
        public override Guid ComponentGuid => new Guid("3843a469-0549-4f19-8cfd-4fa648c89aa7");

        /// <summary>
        /// The page the overlay was last loaded with; an empty string when there is no figure.
        /// </summary>
        public string PageHtml { get; private set; }

        public override void CreateAttributes()
        {
            m_attributes = new PlotlyViewerAttributes(this);
        }

        /// <summary>
        /// Places the overlay over the view area in the canvas control's coordinates, hides it while
        /// the frame is off screen, and reloads it only when the page changed.
        /// </summary>
        public void SyncOverlay(GH_Canvas canvas)
        {
            var attributes = (PlotlyViewerAttributes)Attributes;
            if (_overlay == null) _overlay = new WebBrowser();
            if (_overlay.Parent != canvas) canvas.Controls.Add(_overlay);

            var frame = attributes.Bounds;
            _overlay.Visible = canvas.Viewport.IsVisible(ref frame, 0f);
            _overlay.Bounds = GH_Convert.ToRectangle(canvas.Viewport.ProjectRectangle(attributes.ViewArea));

            var figure = VolatileData.AllData(true).OfType<PlotlyFigure>().FirstOrDefault();
            var html = figure?.ToHtml() ?? string.Empty;
            if (html == PageHtml) return;
            PageHtml = html;
            _overlay.DocumentText = html;
        }

        public override void RemovedFromDocument(GH_Document document)
        {
            _overlay?.Dispose();
            _overlay = null;
            PageHtml = null;
            base.RemovedFromDocument(document);
        }
    }
}
