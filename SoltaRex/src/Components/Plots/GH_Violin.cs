/*
 * Turns a list of numbers into a Plotly violin trace dictionary, with an optional label, fill
 * colour, inner box and point display. SolveInstance stops without output when Y has no data, then
 * reads the optional inputs and writes name and fill colour only when they were set.
 */
using Grasshopper.Kernel;
using SoltaRex.Components.Params;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace SoltaRex.Components.Plots
{
    public class GH_Violin : GH_Component
    {
        public GH_Violin() : base("Violin Plot", "Violin", "Creates a Plotly violin plot trace.", "SoltaRex", "Plots") { }
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override Bitmap Icon => Properties.Resources.Violin;
        public override Guid ComponentGuid => new Guid("DD144847-1BF1-41DF-8429-B56FC36C6618");
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Y", "Y", "Data values.", GH_ParamAccess.list);
            pManager.AddTextParameter("Name", "N", "Trace name / violin label.", GH_ParamAccess.item, "");
            pManager.AddColourParameter("Color", "C", "Fill color.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Box", "B", "Show inner box plot.", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Points", "P", "Show all data points.", GH_ParamAccess.item, false);
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_PlotlyTrace(), "Trace", "T", "Plotly violin trace.", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var y = new List<double>();
            // A failed read, for example an unconnected Y, ends the solve with no output and no
            // message.
            if (!DA.GetDataList(0, y)) return;

            string name = "";
            Color color = Color.Empty;
            bool box = true;
            bool points = false;
            DA.GetData(1, ref name);
            // The GetData result records whether a colour actually arrived, since the Color.Empty
            // default could not tell that apart otherwise.
            bool hasColor = DA.GetData(2, ref color);
            DA.GetData(3, ref box);
            DA.GetData(4, ref points);

            var trace = new Dictionary<string, object>
            {
                ["type"] = "violin",
                ["y"] = y,
                ["box"] = new Dictionary<string, object> { ["visible"] = box },
                ["points"] = points ? "all" : false
            };

            if (hasColor)
                trace["fillcolor"] = $"rgb({color.R},{color.G},{color.B})";
            // Blank or whitespace names are left out, so the trace carries no name key.
            if (!string.IsNullOrWhiteSpace(name))
                trace["name"] = name;

            DA.SetData(0, new PlotlyTrace(trace));
        }
    }
}
