/*
 * Builds one Plotly parcoords trace from a numeric Grasshopper tree, treating each branch as an
 * axis and each item index as one individual. Every branch must match the first branch's length,
 * or the solve warns and stops without output. Per-line colour numbers come from the Color Values
 * input only when their count matches that length; otherwise they come from the individual
 * indices. Unlike the parallel categories component, it has no name input and sets no arrangement.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using SoltaRex.Components.Params;
using SoltaRex.Properties;

namespace SoltaRex.Components.Plots
{
    public class GH_ParallelCoordinates : GH_Component
    {
        public GH_ParallelCoordinates()
            : base("Parallel Coordinates", "ParCoords",
                  "Creates a Plotly parallel coordinates trace. " +
                  "Each branch in the Values tree is one dimension/axis; " +
                  "each item within a branch is one individual.",
                  "SoltaRex", "Plots")
        { }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;
        protected override Bitmap Icon => Resources.ParallelCoordinates;
        public override Guid ComponentGuid => new Guid("C1E908E2-B01A-4DCA-9C01-0B4900653202");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Values", "V",
                "Values as a tree. Each branch = one dimension/axis; " +
                "all branches must have the same length (one value per individual).",
                GH_ParamAccess.tree);
            pManager.AddTextParameter("Dimension Names", "DN",
                "Axis label for each branch, in branch order. Defaults to branch path if omitted.",
                GH_ParamAccess.list);
            pManager.AddNumberParameter("Color Values", "CV",
                "Per-individual values used to colour the lines (one per individual). " +
                "If omitted, lines are auto-coloured by index.",
                GH_ParamAccess.list);
            pManager.AddTextParameter("Colorscale", "CS", "Colorscale name (e.g. Viridis) or JSON stops.", GH_ParamAccess.item, "Viridis");

            // The Values tree (index 0) is the only required input; indices follow the
            // registration order above.
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_PlotlyTrace(), "Trace", "T", "Plotly parallel coordinates trace.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Structure<GH_Number> dataTree;
            // If the tree cannot be read, the method returns before SetData and the output stays
            // empty.
            if (!DA.GetDataTree(0, out dataTree) || dataTree == null) return;

            if (dataTree.PathCount == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Values tree is empty.");
                return;
            }

            List<string> names = new List<string>();
            List<double> colorVals = new List<double>();
            string colorscale = "Viridis";
            // Read results are ignored; missing optional inputs leave an empty list or the
            // "Viridis" default, which the code below tolerates.
            DA.GetDataList(1, names);
            DA.GetDataList(2, colorVals);
            DA.GetData(3, ref colorscale);

            // n, the first branch's count, is the reference length for every other branch and for
            // the colour list.
            int n = dataTree.Branches[0].Count;

            List<object> dimensions = new List<object>();
            for (int b = 0; b < dataTree.PathCount; b++)
            {
                List<GH_Number> branch = dataTree.Branches[b];
                // Branches of 6, 6 and 5 values stop at branch 2 with "expected 6, got 5", and no
                // trace is produced even though the earlier dimensions were built.
                if (branch.Count != n)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                        $"Branch {b}: all branches must have the same number of values (expected {n}, got {branch.Count}).");
                    return;
                }

                // Positional matching: a missing or blank name at index b falls back to the branch
                // path text, e.g. {0;1}.
                string label = (b < names.Count && !string.IsNullOrWhiteSpace(names[b]))
                    ? names[b]
                    : dataTree.Paths[b].ToString();

                // Null items are stored as 0.0, so they plot as a real zero on that axis rather
                // than a gap, and every axis keeps n values.
                List<double> values = new List<double>(branch.Count);
                foreach (GH_Number v in branch)
                    values.Add(v?.Value ?? 0.0);

                dimensions.Add(new Dictionary<string, object>
                {
                    ["label"] = label,
                    ["values"] = values
                });
            }

            // The colour list is taken only on an exact count match; with n = 4 and 6 colour
            // values, the lines are coloured 0, 1, 2, 3 by index instead.
            List<double> colorValues = colorVals.Count == n
                ? colorVals
                : Enumerable.Range(0, n).Select(i => (double)i).ToList();

            // Warnings about the colourscale text are reported on this component, and the returned
            // value is stored as line.colorscale as is.
            object colorscaleVal = PlotlyHelper.ResolveColorscale(colorscale, this);

            var line = new Dictionary<string, object>
            {
                ["color"]      = colorValues,
                ["colorscale"] = colorscaleVal,
                ["showscale"]  = true
            };

            // The trace holds only type, dimensions and line; no name key is set.
            var t = new Dictionary<string, object>
            {
                ["type"]       = "parcoords",
                ["dimensions"] = dimensions,
                ["line"]       = line
            };

            DA.SetData(0, new PlotlyTrace(t));
        }
    }
}
