/*
 * Serializes an incoming PlotlyFigure to a JSON text output by calling its ToJson method. It adds
 * no validation or options of its own.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace SoltaRex.Components.Conversion
{
    public class GH_ToJson : GH_Component
    {
        public GH_ToJson() : base("To JSON", "ToJSON",
            "Serializes a Plotly figure to a JSON string.",
            "SoltaRex", "Conversion")
        { }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.ToJson;
        public override Guid ComponentGuid => new Guid("9fd73d32-0012-4e90-818d-60614d156af1");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(
                new Params.Param_PlotlyFigure(),
                "Figure", "F",
                "Plotly figure to serialize.",
                GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter(
                "JSON", "J",
                "Plotly figure JSON string.",
                GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // GetData replaces this placeholder figure. If no figure arrives, the method returns
            // before ToJson is called and no output is set.
            var figure = new PlotlyFigure();
            if (!DA.GetData(0, ref figure)) return;
            DA.SetData(0, figure.ToJson());
        }
    }
}
