/*
 * Grasshopper component that turns a JSON text input into a PlotlyFigure output. SolveInstance
 * reads the single text item and hands it to PlotlyFigure.CastFrom. It then either emits the
 * filled figure or puts an error message on the component when the cast returns false.
 */
using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using SoltaRex.Components.Params;

namespace SoltaRex.Components.Conversion
{
    public class GH_FromJson : GH_Component
    {
        public GH_FromJson() : base("From JSON", "FromJSON",
            "Deserializes a JSON string to a Plotly figure.",
            "SoltaRex", "Conversion")
        { }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.FromJson;
        public override GH_Exposure Exposure => GH_Exposure.tertiary;
        public override Guid ComponentGuid => new Guid("A194BCA3-3353-4534-9DB7-8DF5BBC6BCC1");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("JSON", "J", "Plotly figure JSON string.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(
                new Params.Param_PlotlyFigure(),
                "Figure", "F",
                "Deserialized Plotly figure.",
                GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string jsonString = null;
            // Stops with no output when no text item arrives, before any figure is built.
            if (!DA.GetData(0, ref jsonString)) return;

            var goo = new PlotlyFigure();
            // CastFrom fills this fresh figure in place. A false result leaves the output unset
            // for this solve, and only the error message is reported.
            if (goo.CastFrom(jsonString))
                DA.SetData(0, goo);
            else
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                    "Failed to deserialize JSON. Ensure it is valid Plotly JSON.");
        }
    }
}
