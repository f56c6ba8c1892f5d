/*
 * Builds a Plotly surface trace from a number tree read as a Z matrix, one branch per row.
 * SolveInstance hands the tree to TryBuildMatrixFromTree, which returns either a rectangular list
 * of rows or an error string that becomes a runtime error. Only on success are the colorscale and
 * scale-bar inputs read and the trace dictionary assembled.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using SoltaRex.Components.Params;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace SoltaRex.Components.Plots
{
    public class GH_Surface : GH_Component
    {
        public GH_Surface() : base("Surface", "Surface", "Creates a Plotly surface trace from a Z matrix.", "SoltaRex", "Plots") { }
        public override GH_Exposure Exposure => GH_Exposure.tertiary;
        protected override Bitmap Icon => Properties.Resources.Surface;
        public override Guid ComponentGuid => new Guid("8921815A-B853-4954-9C91-915C68BA4D6C");
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Z", "Z", "Z matrix as a tree where each branch is a row.", GH_ParamAccess.tree);
            pManager.AddTextParameter("Colorscale", "CS", "Colorscale as a Plotly name (e.g. Viridis) or JSON stops like [[0,\"#000\"],[1,\"#fff\"]].", GH_ParamAccess.item, "Viridis");
            pManager.AddBooleanParameter("Show Scale", "SS", "Show color scale bar.", GH_ParamAccess.item, true);
            pManager[1].Optional = true;
            pManager[2].Optional = true;
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_PlotlyTrace(), "Trace", "T", "Plotly surface trace.", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!DA.GetDataTree<GH_Number>(0, out var zTree) || zTree == null) return;
            if (!TryBuildMatrixFromTree(zTree, out var zMatrix, out var error))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, error);
                return;
            }

            // These defaults mirror the registered input defaults and stay in place if GetData
            // finds nothing.
            string colorscale = "Viridis";
            bool showScale = true;
            DA.GetData(1, ref colorscale);
            DA.GetData(2, ref showScale);

            // The raw text, a name or JSON stops, goes to PlotlyHelper.ResolveColorscale together
            // with this component; its result is stored unchanged under colorscale.
            object colorscaleOutput = PlotlyHelper.ResolveColorscale(colorscale, this);
            var trace = new Dictionary<string, object>
            {
                ["type"] = "surface",
                ["z"] = zMatrix,
                ["colorscale"] = colorscaleOutput,
                ["showscale"] = showScale
            };
            DA.SetData(0, new PlotlyTrace(trace));
        }
        /// <summary>
        /// Converts the tree into rows and fails on the first problem: an empty tree, a null or
        /// empty branch, or a branch whose length differs from the first. For example, branch
        /// lengths 3, 3, 2 add two rows and then fail on the third, so zMatrix holds partial rows
        /// when false is returned and is used only on true.
        /// </summary>
        private static bool TryBuildMatrixFromTree(GH_Structure<GH_Number> zTree, out List<List<double>> zMatrix, out string error)
        {
            zMatrix = new List<List<double>>();
            error = string.Empty;
            if (zTree.PathCount == 0) { error = "Z tree is empty."; return false; }

            // -1 means not yet set, so the first branch fixes the column count for every later
            // row.
            int columnCount = -1;
            for (int i = 0; i < zTree.PathCount; i++)
            {
                var branch = zTree.Branches[i];
                if (branch == null || branch.Count == 0) { error = "Each Z branch (row) must contain at least one value."; return false; }
                if (columnCount < 0) columnCount = branch.Count;
                else if (branch.Count != columnCount) { error = "All Z branches must have the same number of values (rectangular matrix required)."; return false; }
                var row = new List<double>(branch.Count);
                foreach (var item in branch)
                    row.Add(item?.Value ?? 0.0);
                zMatrix.Add(row);
            }
            return true;
        }
    }
}
