/*
 * Turns a Grasshopper text tree into one Plotly parcats trace, where each branch is an axis and
 * each item index is one individual. SolveInstance reads the tree and stops with a warning if any
 * branch length differs from the first branch. It then folds the optional axis names,
 * per-individual colour numbers, colourscale and trace name into a nested dictionary. That
 * dictionary is wrapped in a PlotlyTrace and sent to the single output.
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
    public class GH_ParallelCategories : GH_Component
    {
        public GH_ParallelCategories()
            : base("Parallel Categories", "ParCats",
                  "Creates a Plotly parallel categories (parcats) trace. " +
                  "Each branch in the Categories tree is one dimension; " +
                  "each item is the category label for that individual.",
                  "SoltaRex", "Plots")
        { }

        /// <summary>
        /// Quarternary exposure puts this component in the same ribbon section as the parallel
        /// coordinates and 3D clustering components, which use the same value.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.quarternary;
        protected override Bitmap Icon => Resources.ParallelCategories;
        /// <summary>
        /// Grasshopper identifies the component in saved definitions by this GUID, so changing it
        /// stops existing files from finding it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("58193C0F-4512-49D8-9395-909372BDAFAC");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Categories", "C",
                "Category values as a tree. Each branch = one dimension/axis; " +
                "each item = the category label for that individual. " +
                "All branches must have the same length.",
                GH_ParamAccess.tree);
            pManager.AddTextParameter("Dimension Names", "DN",
                "Axis label for each branch, in branch order. Defaults to branch path if omitted.",
                GH_ParamAccess.list);
            pManager.AddNumberParameter("Color Values", "CV",
                "Per-individual numeric values used to colour the lines (one per individual). " +
                "If omitted, lines are auto-coloured by index.",
                GH_ParamAccess.list);
            pManager.AddTextParameter("Colorscale", "CS",
                "Colorscale name (e.g. Viridis) or JSON stops.",
                GH_ParamAccess.item, "Viridis");
            pManager.AddTextParameter("Name", "N",
                "Trace name shown in legend.",
                GH_ParamAccess.item, "");

            // Only input 0 is required; these indices follow the order of the Add calls above, so
            // inserting an input shifts which parameter each line marks optional.
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_PlotlyTrace(), "Trace", "T", "Plotly parallel categories trace.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Structure<GH_String> dataTree;
            // Without a readable tree the method returns before SetData, so the Trace output stays
            // empty.
            if (!DA.GetDataTree(0, out dataTree) || dataTree == null) return;

            if (dataTree.PathCount == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Categories tree is empty.");
                return;
            }

            List<string> names = new List<string>();
            List<double> colorVals = new List<double>();
            string colorscale = "Viridis";
            string traceName = "";
            // Return values are ignored here: an unconnected optional input leaves the list empty
            // or the preset default in place, and the fallbacks below handle that.
            DA.GetDataList(1, names);
            // Colour values are used only when their count equals n exactly; with n = 5 and three
            // values given, all three are dropped and the lines get 0, 1, 2, 3, 4 instead.
            DA.GetDataList(2, colorVals);
            DA.GetData(3, ref colorscale);
            DA.GetData(4, ref traceName);

            // The first branch sets the individual count n that every other branch and the colour
            // list are measured against; n may be 0 if that branch is empty.
            int n = dataTree.Branches[0].Count;

            List<object> dimensions = new List<object>();
            for (int b = 0; b < dataTree.PathCount; b++)
            {
                List<GH_String> branch = dataTree.Branches[b];
                // One mismatched branch aborts the whole solve, e.g. branches of 4, 4 and 3 items
                // warn "expected 4, got 3" at branch 2 and emit no trace, because values line up
                // across dimensions only by index.
                if (branch.Count != n)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                        $"Branch {b}: all branches must have the same number of values (expected {n}, got {branch.Count}).");
                    return;
                }

                // Names are matched to branches by position, so with 2 names and 3 branches the
                // third axis is labelled with its path text such as {0;2}; blank or whitespace
                // names fall back the same way.
                string label = (b < names.Count && !string.IsNullOrWhiteSpace(names[b]))
                    ? names[b]
                    : dataTree.Paths[b].ToString();

                // Null items become empty strings so each dimension keeps exactly n entries and
                // positions stay aligned across axes.
                List<string> values = branch.Select(v => v?.Value ?? "").ToList();
                dimensions.Add(new Dictionary<string, object>
                {
                    ["label"] = label,
                    ["values"] = values
                });
            }

            // Build 'line.color' — Plotly requires numeric values for colorscale
            List<double> colorValues = colorVals.Count == n
                ? colorVals
                : Enumerable.Range(0, n).Select(i => (double)i).ToList();

            // ResolveColorscale receives this component to report invalid JSON on it; its result
            // goes into line.colorscale unchanged.
            object colorscaleVal = PlotlyHelper.ResolveColorscale(colorscale, this);

            // showscale displays a colourbar for the numeric line colours.
            var line = new Dictionary<string, object>
            {
                ["color"]      = colorValues,
                ["colorscale"] = colorscaleVal,
                ["showscale"]  = true
            };

            // A fixed arrangement stops the category boxes from being dragged in the rendered
            // plot.
            Dictionary<string, object> t = new Dictionary<string, object>
            {
                ["type"]        = "parcats",
                ["dimensions"]  = dimensions,
                ["line"]        = line,
                ["arrangement"] = "fixed"
            };
            // The trace name goes through the shared helper and is not set as a fixed key here.
            PlotlyHelper.ApplyName(t, traceName);

            // Reached only when every branch passed the length check.
            DA.SetData(0, new PlotlyTrace(t));
        }
    }
}
