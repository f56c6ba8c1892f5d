/*
 * Builds a Plotly splom trace dictionary from a Grasshopper number tree. Each branch is one
 * dimension, and each item position is one individual shared across dimensions. SolveInstance
 * reads the tree and checks every branch against the first branch's length. It turns each branch
 * into a label/values pair, then adds marker, diagonal and optional hover-text entries. The
 * finished dictionary is wrapped in a PlotlyTrace and sent to the single output.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using SoltaRex.Components.Params;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace SoltaRex.Components.Plots
{
    public class GH_Splom : GH_Component
    {
        public GH_Splom() : base("Scatter Matrix", "Splom", "Creates a Plotly scatter plot matrix (splom) trace. Each branch in the Values tree is one dimension; each item is one individual.", "SoltaRex", "Plots") { }
        public override GH_Exposure Exposure => GH_Exposure.quarternary;
        protected override Bitmap Icon => Properties.Resources.Splom;
        public override Guid ComponentGuid => new Guid("5D7A4D99-A769-4D78-86EB-9183220F0BE3");
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Values", "V", "Values as a tree. Each branch = one dimension/axis; all branches must have the same length (one value per individual).", GH_ParamAccess.tree);
            pManager.AddTextParameter("Dimension Names", "DN", "Axis label for each branch, in branch order. Defaults to branch path if omitted.", GH_ParamAccess.list);
            pManager.AddTextParameter("Labels", "L", "Per-individual name shown on hover (one per individual)", GH_ParamAccess.list);
            pManager.AddColourParameter("Color", "C", "Marker color.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Size", "S", "Marker size in pixels.", GH_ParamAccess.item, 4.0);
            pManager.AddTextParameter("Name", "N", "Trace name shown in legend.", GH_ParamAccess.item, "");
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_PlotlyTrace(), "Trace", "T", "Plotly scatter matrix trace.", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // A failed read or a null tree ends the solve without a message; an empty tree gets an
            // explicit error on the next line.
            if (!DA.GetDataTree<GH_Number>(0, out var vTree) || vTree == null) return;
            if (vTree.PathCount == 0) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Values tree is empty."); return; }

            var names = new List<string>();
            var labels = new List<string>();
            // Both lists are optional, so a failed read leaves them empty and the fallbacks below
            // apply.
            DA.GetDataList(1, names);
            DA.GetDataList(2, labels);

            // Color.Empty stays in place when no colour is supplied, and that later decides
            // whether a marker colour is written at all.
            Color color = Color.Empty;
            double size = 4;
            string name = "";
            DA.GetData(3, ref color);
            DA.GetData(4, ref size);
            DA.GetData(5, ref name);

            // The first branch sets the count every other branch must match; if it is empty, count
            // is 0 and every other branch must be empty too.
            int count = vTree.Branches[0].Count;
            var dimensions = new List<object>();
            for (int b = 0; b < vTree.PathCount; b++)
            {
                var branch = vTree.Branches[b];
                if (branch.Count != count)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Branch {b}: all branches must have the same number of values (expected {count}, got {branch.Count}).");
                    return;
                }
                // A name is used only when one exists at this index and is not blank; otherwise
                // the path text, such as {0;1}, becomes the axis label.
                string label = (b < names.Count && !string.IsNullOrWhiteSpace(names[b])) ? names[b] : vTree.Paths[b].ToString();
                // Null items become 0.0, so every dimension keeps exactly count values and
                // individuals stay aligned across axes.
                var values = branch.Select(n => n?.Value ?? 0.0).ToList();
                dimensions.Add(new Dictionary<string, object>
                {
                    ["label"] = label,
                    ["values"] = values
                });
            }

            var marker = new Dictionary<string, object> { ["size"] = size };
            if (color != Color.Empty)
                marker["color"] = PlotlyHelper.ColorToRgb(color);

            var trace = new Dictionary<string, object>
            {
                ["type"] = "splom",
                ["dimensions"] = dimensions,
                ["marker"] = marker,
                ["diagonal"] = new Dictionary<string, object> { ["visible"] = true }
            };

            // Labels are attached only when there is exactly one per individual; any other count
            // drops them silently and no hover template is set.
            if (labels.Count == count)
            {
                trace["text"] = labels;
                // %{text} shows the individual's label and the axis titles come from each
                // dimension label; the empty extra tag suppresses Plotly's secondary hover box.
                trace["hovertemplate"] = "<b>%{text}</b><br>%{xaxis.title.text}: %{x}<br>%{yaxis.title.text}: %{y}<extra></extra>";
            }

            PlotlyHelper.ApplyName(trace, name);
            DA.SetData(0, new PlotlyTrace(trace));
        }
    }
}
