/*
 * Gives a GH_Viewer a resizable canvas frame. The frame is a capsule with a top drag strip that
 * shows the nickname, and below it a white rectangle exposed as ViewArea. Layout derives ViewArea
 * from Bounds. Render draws the frame and then calls the owner's SyncOverlay, so the sync runs
 * after the bounds for that pass are set. Double-clicking the drag strip restores the default
 * size, lays out again, syncs, schedules a solution and refreshes. Incoming wires are drawn on the
 * wires channel, only when the owner has sources.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using Padding = System.Windows.Forms.Padding;


namespace SoltaRex.Components.Viewer
{
    public class PlotlyViewerAttributes : GH_ResizableAttributes<GH_Viewer>
    {
        private const float DefaultW = 500;
        private const float DefaultH = 380;

        /// <summary>
        /// DragMargin is the height of the label strip and Border is the inset on every side.
        /// Together they put the view area 30 units below the top edge.
        /// </summary>
        private const float DragMargin = 24;
        private const float Border = 6f;
        

        public PlotlyViewerAttributes(GH_Viewer owner) : base(owner)
        {
            // The extra DragMargin is the drag strip height, so the view area starts out near
            // DefaultW by DefaultH.
            Bounds = new RectangleF(0f, 0f, DefaultW, DefaultH + DragMargin);
        }

        /// <summary>
        /// Set only by Layout, so it reflects the bounds at the last layout pass.
        /// </summary>
        public RectangleF ViewArea { get; private set; }

        public override string PathName
        {
            get { return "PlotlyViewer"; }
        }

        /// <summary>
        /// At the minimum size of 120 by 90, the view area works out to 108 by 54.
        /// </summary>
        protected override Size MinimumSize
        {
            get { return new Size(120, 90); }
        }

        protected override Padding SizingBorders
        {
            // The sizing border width equals the visual inset, so resizing is picked up along the
            // same 6-unit margin.
            get { return new Padding((int)Border); }
        }

        public override PointF InputGrip
        {
            get
            {
                // Places the input grip halfway down the drag strip, 18 units below the top edge.
                return new PointF(Bounds.X, Bounds.Y + Border + DragMargin / 2f);
            }
        }

        protected override void Layout()
        {
            // Snaps the frame to a whole-unit rectangle at the pivot while keeping its size.
            Bounds = GH_Convert.ToRectangle(new RectangleF(Pivot, Bounds.Size));
            var top = Bounds.Y + Border + DragMargin;
            // Example: with default bounds at y=0 and height 404, top is 30 and height is 404 - 6
            // - 30 = 368. Width is 500 - 12 = 488.
            var height = Bounds.Bottom - Border - top;
            // Keeps the view area from collapsing to zero or negative height when the frame is
            // very short.
            if (height < 1f) height = 1f;
            ViewArea = new RectangleF(
                Bounds.X + Border,
                top,
                Bounds.Width - Border * 2f,
                height);
        }

        public override GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            // 30 units is Border plus DragMargin, which is the whole strip above the view area.
            var dragArea = new RectangleF(
                Bounds.X,
                Bounds.Y,
                Bounds.Width,
                30f);

            if (dragArea.Contains(e.CanvasLocation))
            {
                Bounds = new RectangleF(
                    Pivot.X,
                    Pivot.Y,
                    DefaultW,
                    DefaultH + DragMargin);

                // Layout runs right after the size reset, so ViewArea matches the new bounds
                // before SyncOverlay is called.
                Layout();
                Owner.SyncOverlay(sender);
                // Asks the owning document, if there is one, for a new solution after a 1 ms
                // delay.
                Owner.OnPingDocument()?.ScheduleSolution(1);
                sender.Refresh();

                return GH_ObjectResponse.Handled;
            }

            return base.RespondToMouseDoubleClick(sender, e);
        }

        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            switch (channel)
            {
                case GH_CanvasChannel.Wires:
                    if (Owner.SourceCount > 0)
                        RenderIncomingWires(canvas.Painter, Owner.Sources, Owner.WireDisplay);
                    break;
                
                case GH_CanvasChannel.Objects:
                    {
                        var frame = Bounds;
                        // When the frame is off screen, drawing is skipped, but the bounds the
                        // viewport returns are still written back and the overlay is synced, which
                        // hides it.
                        if (!canvas.Viewport.IsVisible(ref frame, 10f)) { Bounds = frame; Owner.SyncOverlay(canvas); break; }
                        Bounds = frame;
                        // The capsule is created from the current bounds with a grip at the input
                        // grip height, rendered, and then disposed.
                        var capsule = GH_Capsule.CreateCapsule(Bounds, GH_Palette.Hidden, 5, 0);
                        capsule.AddInputGrip(InputGrip.Y);
                        capsule.Render(graphics, Selected, Owner.Locked, true);
                        capsule.Dispose();

                        var area = GH_Convert.ToRectangle(ViewArea);
                        // Skips the fill and outline when the integer rectangle has no area.
                        if (area.Width > 0 && area.Height > 0)
                        {
                            graphics.FillRectangle(Brushes.White, area);
                            using var pen = new Pen(Color.FromArgb(50, 0, 0, 0), 1f);
                            graphics.DrawRectangle(pen, area);
                        }

                        RenderLabel(graphics, canvas);
                        Owner.SyncOverlay(canvas);
                        break;
                    }
            }
        }
        private void RenderLabel(Graphics graphics, GH_Canvas canvas)
        {
            // Below 40% zoom, the label is not drawn.
            if (canvas.Viewport.Zoom < 0.4f) return;
            var r = new RectangleF(
                Bounds.X + Border + 4f,                      
                Bounds.Y + Border,                           
                Bounds.Width - Border * 2f - 8f,             
                DragMargin
            );

            // The label rectangle is 20 units narrower than the frame, so the label is dropped
            // when the frame is under 40 units wide.
            if (r.Width < 20f || r.Height < 8f) return;

            var nick = Owner.NickName;
            // A blank or whitespace nickname is shown as "Viewer".
            if (string.IsNullOrWhiteSpace(nick)) nick = "Viewer";

            using (var f = GH_FontServer.NewFont(GH_FontServer.Standard, 11))
            {
                // Draws a single left-aligned line, vertically centered in the strip, and cuts it
                // short with an ellipsis when it does not fit.
                var fmt = new StringFormat
                {
                    Alignment = StringAlignment.Near,       
                    LineAlignment = StringAlignment.Center, 
                    Trimming = StringTrimming.EllipsisCharacter,
                    FormatFlags = StringFormatFlags.NoWrap
                };

                using (fmt)
                using (var textBrush = new SolidBrush(Color.FromArgb(180, 40, 40, 40)))
                {
                    graphics.DrawString(nick, f, textBrush, r, fmt);
                }
            }
        }
    }
}
