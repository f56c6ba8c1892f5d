// Stand-in for the Grasshopper SDK: attributes, the part of a document object that has a place on the
// canvas, draws itself and answers the mouse. Plain boxes with their nickname, grips and wires.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;

namespace Grasshopper.Kernel
{
    public interface IGH_Attributes
    {
        RectangleF Bounds { get; set; }
        PointF Pivot { get; set; }
        PointF InputGrip { get; }
        PointF OutputGrip { get; }
        void PerformLayout();
        void RenderToCanvas(GH_Canvas canvas, GH_CanvasChannel channel);
        GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e);
    }

    /// <summary>Floating objects are drawn as a capsule with their nickname; a parameter also draws its wires.</summary>
    public class GH_Attributes<T> : IGH_Attributes where T : IGH_DocumentObject
    {
        public GH_Attributes(T owner)
        {
            Owner = owner;
            Bounds = new RectangleF(0f, 0f, 100f, 20f);
        }

        public T Owner { get; }
        public RectangleF Bounds { get; set; }
        public PointF Pivot { get; set; }
        public bool Selected { get; set; }
        public virtual PointF InputGrip => new PointF(Bounds.Left, Bounds.Top + Bounds.Height / 2f);
        public virtual PointF OutputGrip => new PointF(Bounds.Right, Bounds.Top + Bounds.Height / 2f);

        public void PerformLayout() => Layout();
        protected virtual void Layout() => Bounds = new RectangleF(Pivot, Bounds.Size);

        public void RenderToCanvas(GH_Canvas canvas, GH_CanvasChannel channel) => Render(canvas, canvas.Graphics, channel);

        protected virtual void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            if (channel == GH_CanvasChannel.Wires)
            {
                if (Owner is IGH_Param param) RenderIncomingWires(canvas.Painter, param.Sources, param.WireDisplay);
                return;
            }
            using (var capsule = GH_Capsule.CreateCapsule(Bounds, GH_Palette.Normal, 3, 0))
            {
                capsule.AddInputGrip(InputGrip.Y);
                capsule.AddOutputGrip(OutputGrip.Y);
                capsule.Render(graphics, Selected, false, false);
            }
            GH_Capsule.RenderText(graphics, Owner.NickName, Bounds, StringAlignment.Center);
        }

        protected void RenderIncomingWires(GH_Painter painter, IEnumerable<IGH_Param> sources, GH_ParamWireDisplay style)
        {
            if (style == GH_ParamWireDisplay.hidden) return;
            foreach (var source in sources)
                painter.DrawConnection(source.Attributes.OutputGrip, InputGrip, style);
        }

        public virtual GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e) =>
            GH_ObjectResponse.Ignore;
    }

    /// <summary>A component box: inputs down the left side, outputs down the right, the nickname between.</summary>
    public class GH_ComponentAttributes : GH_Attributes<IGH_Component>
    {
        private const float RowHeight = 20f;
        private const float ParamWidth = 50f;

        public GH_ComponentAttributes(IGH_Component owner) : base(owner) { }

        protected override void Layout()
        {
            int rows = Math.Max(1, Math.Max(Owner.Params.Input.Count, Owner.Params.Output.Count));
            Bounds = new RectangleF(Pivot, new SizeF(ParamWidth * 2f + 60f, rows * RowHeight));
            LayoutParams(Owner.Params.Input, Bounds.Left);
            LayoutParams(Owner.Params.Output, Bounds.Right - ParamWidth);
        }

        private void LayoutParams(List<IGH_Param> parameters, float x)
        {
            float height = Bounds.Height / Math.Max(1, parameters.Count);
            for (int i = 0; i < parameters.Count; i++)
                parameters[i].Attributes.Bounds = new RectangleF(x, Bounds.Top + i * height, ParamWidth, height);
        }

        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            if (channel == GH_CanvasChannel.Wires)
            {
                foreach (var input in Owner.Params.Input) input.Attributes.RenderToCanvas(canvas, channel);
                return;
            }
            using (var capsule = GH_Capsule.CreateCapsule(Bounds, GH_Palette.Normal, 3, 0))
            {
                foreach (var input in Owner.Params.Input) capsule.AddInputGrip(input.Attributes.InputGrip.Y);
                foreach (var output in Owner.Params.Output) capsule.AddOutputGrip(output.Attributes.OutputGrip.Y);
                capsule.Render(graphics, Selected, (Owner as GH_ActiveObject)?.Locked ?? false, false);
            }
            foreach (var input in Owner.Params.Input)
                GH_Capsule.RenderText(graphics, input.NickName, input.Attributes.Bounds, StringAlignment.Near);
            foreach (var output in Owner.Params.Output)
                GH_Capsule.RenderText(graphics, output.NickName, output.Attributes.Bounds, StringAlignment.Far);
            GH_Capsule.RenderText(graphics, Owner.NickName, Bounds, StringAlignment.Center);
        }
    }
}

namespace Grasshopper.Kernel.Attributes
{
    /// <summary>Attributes of an object whose frame the user sizes; the owner says its limits.</summary>
    public abstract class GH_ResizableAttributes<T> : GH_Attributes<T> where T : IGH_DocumentObject
    {
        protected GH_ResizableAttributes(T owner) : base(owner) { }

        public abstract string PathName { get; }
        protected abstract Size MinimumSize { get; }
        protected abstract Padding SizingBorders { get; }
    }
}
