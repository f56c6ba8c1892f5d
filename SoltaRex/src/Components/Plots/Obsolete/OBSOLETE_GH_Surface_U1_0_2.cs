/*
 * Turns a number tree into a Plotly surface trace, treating each branch as one row of the Z
 * matrix. SolveInstance reads the tree and hands it to TryBuildMatrixFromTree for shape checks and
 * conversion. If the rows are empty or uneven, it stops with an error message. The colorscale text
 * goes through ResolveColorscale, and the matrix, colorscale and scale-bar flag are packed into a
 * dictionary of Plotly attributes wrapped in a PlotlyTrace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using System.Drawing;
using SoltaRex.Components.Params;
using static SoltaRex.PlotlyHelper;

namespace SoltaRex.Components.Plots.Obsolete
{
    public class OBSOLETE_GH_Surface_U1_0_2 : GH_Component
    {
        public OBSOLETE_GH_Surface_U1_0_2()
          : base("Surface", "Surface", "Creates a Plotly surface trace from a Z matrix.", "SoltaRex", "Plots")
        { }

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.Surface;

        public override Guid ComponentGuid => new Guid("AD7C5B09-1854-48E1-9AC5-D5CFA44BE4A9");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Z", "Z", "Z matrix as a tree where each branch is a row.", GH_ParamAccess.tree);
            pManager.AddTextParameter("Name", "N", "Trace name shown in legend.", GH_ParamAccess.item, "");
            pManager.AddTextParameter("Colorscale", "CS", "Colorscale as a Plotly name (e.g. Viridis) or JSON stops like [[0,\"#000\"],[1,\"#fff\"]].", GH_ParamAccess.item, "Viridis");
            pManager.AddBooleanParameter("Show Scale", "SS", "Show color scale bar.", GH_ParamAccess.item, true);
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_PlotlyTrace(), "Trace", "T", "Plotly surface trace.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Structure<GH_Number> zTree;
            // Returns with no output when the tree cannot be read or is null.
            if (!DA.GetDataTree(0, out zTree) || zTree == null) return;

            // On a shape error the message from the helper becomes an Error on the component, and
            // no trace is output.
            if (!TryBuildMatrixFromTree(zTree, out var z, out var error))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, error);
                return;
            }

            string name = "";
            string colorscale = "Viridis";
            bool showScale = true;
            DA.GetData(1, ref name);
            DA.GetData(2, ref colorscale);
            DA.GetData(3, ref showScale);

            var cs = ResolveColorscale(colorscale, this);

            var data = new Dictionary<string, object>
            {
                ["type"] = "surface",
                ["z"] = z,
                ["colorscale"] = cs,
                ["showscale"] = showScale
            };
            // A blank or whitespace name adds no name key.
            if (!string.IsNullOrWhiteSpace(name)) data["name"] = name;

            DA.SetData(0, new PlotlyTrace(data));
        }

        /// <summary>
        /// Converts the tree into rows in branch order and returns false with a message at the
        /// first problem. Every branch must hold at least one value and the same count as the first
        /// branch. Branches [1,2,3] and [4,5,6] give [[1,2,3],[4,5,6]], while a following branch
        /// [7,8] fails as non-rectangular.
        /// </summary>
        private static bool TryBuildMatrixFromTree(
            GH_Structure<GH_Number> zTree,
            out List<List<double>> zMatrix,
            out string error)
        {
            // The outputs are assigned first so they hold values even on the early false returns,
            // as out parameters require.
            zMatrix = new List<List<double>>();
            error = string.Empty;

            if (zTree.PathCount == 0)
            {
                error = "Z tree is empty.";
                return false;
            }

            // -1 marks that no row has been seen yet, so the first branch sets the required
            // length.
            int expectedRowLength = -1;
            for (int i = 0; i < zTree.PathCount; i++)
            {
                var branch = zTree.Branches[i];
                if (branch == null || branch.Count == 0)
                {
                    error = "Each Z branch (row) must contain at least one value.";
                    return false;
                }
                if (expectedRowLength < 0)
                    expectedRowLength = branch.Count;
                else if (branch.Count != expectedRowLength)
                {
                    error = "All Z branches must have the same number of values (rectangular matrix required).";
                    return false;
                }

                var row = new List<double>(branch.Count);
                foreach (var item in branch)
                    row.Add(item != null ? item.Value : 0.0);
                zMatrix.Add(row);
            }
            return true;
        }
    }
}
