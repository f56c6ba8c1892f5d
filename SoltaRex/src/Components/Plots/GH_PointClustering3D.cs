/*
 * Turns three parallel numeric trees into Plotly 3D scatter traces, one per branch, so each branch
 * forms a cluster. The X, Y and Z branch counts must match, and then the item counts within each
 * branch must match; either mismatch warns and ends the solve with no output. For each branch, a
 * name, the shared marker size and an optional colour go into a scatter3d trace. When Hull is on,
 * a mesh3d trace over the same coordinate lists follows it. All traces leave together as one list
 * in branch order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using SoltaRex.Components.Params;
using SoltaRex.Properties;

namespace SoltaRex.Components.Plots
{
    public class GH_PointClustering3D : GH_Component
    {
        public GH_PointClustering3D()
            : base("3D Point Clustering", "Cluster3D",
                  "Creates Plotly 3D scatter traces from a data tree. " +
                  "Each branch is one cluster. Optionally adds a convex hull outline per cluster.",
                  "SoltaRex", "Plots")
        { }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;
        protected override Bitmap Icon => Resources.PointClustering3D;
        public override Guid ComponentGuid => new Guid("909F2B90-EEE6-4C95-942C-C5933942C0F1");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("X", "X",
                "X values as a tree. Each branch = one cluster.",
                GH_ParamAccess.tree);
            pManager.AddNumberParameter("Y", "Y",
                "Y values as a tree. Each branch = one cluster.",
                GH_ParamAccess.tree);
            pManager.AddNumberParameter("Z", "Z",
                "Z values as a tree. Each branch = one cluster.",
                GH_ParamAccess.tree);
            pManager.AddTextParameter("Names", "N",
                "Cluster names, one per branch. Defaults to the branch path if omitted.",
                GH_ParamAccess.list);
            pManager.AddNumberParameter("Size", "S",
                "Marker size in pixels.",
                GH_ParamAccess.item, 4.0);
            pManager.AddColourParameter("Colors", "C",
                "One colour per cluster branch. Remaining clusters use Plotly's default palette.",
                GH_ParamAccess.list);
            pManager.AddBooleanParameter("Hull", "H",
                "Add a transparent alphahull (mesh3d) outline trace per cluster.",
                GH_ParamAccess.item, false);
            pManager.AddNumberParameter("Alphahull", "AH",
                "Alphahull value for the mesh3d trace (higher = tighter fit). Default 7.",
                GH_ParamAccess.item, 7.0);
            pManager.AddNumberParameter("Hull Opacity", "HO",
                "Opacity of the hull mesh (0–1). Default 0.1.",
                GH_ParamAccess.item, 0.1);

            // The X, Y and Z trees (0–2) are required; these indices follow the registration
            // order, so adding an input shifts them.
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;
            pManager[6].Optional = true;
            pManager[7].Optional = true;
            pManager[8].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_PlotlyTrace(), "Traces", "T",
                "Plotly 3D scatter traces (plus optional hull traces) per cluster branch.",
                GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Structure<GH_Number> xTree, yTree, zTree;
            if (!DA.GetDataTree(0, out xTree) || xTree == null) return;
            if (!DA.GetDataTree(1, out yTree) || yTree == null) return;
            if (!DA.GetDataTree(2, out zTree) || zTree == null) return;

            // Only branch counts are compared, not paths, so branch b of each tree is paired by
            // position even if the trees use different paths.
            if (xTree.PathCount != yTree.PathCount || xTree.PathCount != zTree.PathCount)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    "X, Y and Z trees must have the same number of branches.");
                return;
            }

            int pathCount = xTree.PathCount;

            List<string> names = new List<string>();
            // The locals repeat the registered defaults, so a read that supplies nothing leaves
            // the same values in place.
            double size = 4.0;
            List<Color> colors = new List<Color>();
            bool hull = false;
            double alphahull = 7.0;
            double hullOpacity = 0.1;
            DA.GetDataList(3, names);
            DA.GetData(4, ref size);
            DA.GetDataList(5, colors);
            DA.GetData(6, ref hull);
            DA.GetData(7, ref alphahull);
            DA.GetData(8, ref hullOpacity);

            List<PlotlyTrace> traces = new List<PlotlyTrace>();

            // Traces accumulate in branch order; the list reaches the output only after every
            // branch has passed.
            for (int b = 0; b < pathCount; b++)
            {
                List<GH_Number> xs = xTree.Branches[b];
                List<GH_Number> ys = yTree.Branches[b];
                List<GH_Number> zs = zTree.Branches[b];

                // A mismatch in any branch discards the traces already built for earlier branches,
                // because returning here skips SetDataList.
                if (xs.Count != ys.Count || xs.Count != zs.Count)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                        $"Branch {b}: X, Y and Z must have the same number of values.");
                    return;
                }

                List<double> xv = new List<double>(xs.Count);
                List<double> yv = new List<double>(xs.Count);
                List<double> zv = new List<double>(xs.Count);
                for (int i = 0; i < xs.Count; i++)
                {
                    // Null items become 0.0 in all three lists, which keeps the lists the same
                    // length and places such a point on the zero plane of that axis.
                    xv.Add(xs[i]?.Value ?? 0.0);
                    yv.Add(ys[i]?.Value ?? 0.0);
                    zv.Add(zs[i]?.Value ?? 0.0);
                }

                // Names match branches by position; with 2 names and 3 clusters, the third cluster
                // is named by its path text such as {0;2}, as are blank names.
                string name = (b < names.Count && !string.IsNullOrWhiteSpace(names[b]))
                    ? names[b]
                    : xTree.Paths[b].ToString();

                // Colours match by index: with 3 colours and 5 clusters, clusters 3 and 4 get no
                // colour key and Plotly picks default colours; Color.Empty entries are skipped the
                // same way.
                string rgbColor = (b < colors.Count && colors[b] != Color.Empty)
                    ? PlotlyHelper.ColorToRgb(colors[b])
                    : null;

                // Every cluster uses the same marker size; only the colour differs per branch.
                Dictionary<string, object> markerDict = new Dictionary<string, object> { ["size"] = size };
                if (rgbColor != null) markerDict["color"] = rgbColor;

                var t = new Dictionary<string, object>
                {
                    ["type"]   = "scatter3d",
                    ["x"]      = xv,
                    ["y"]      = yv,
                    ["z"]      = zv,
                    ["mode"]   = "markers",
                    ["name"]   = name,
                    ["marker"] = markerDict
                };
                traces.Add(new PlotlyTrace(t));

                // With 2 clusters and Hull on, the output is scatter 0, hull 0, scatter 1, hull 1,
                // since each hull follows its scatter trace.
                if (hull)
                {
                    // The hull reuses the same xv, yv, zv list objects as the scatter trace, and
                    // showlegend false keeps it out of the legend so each cluster appears once.
                    var ht = new Dictionary<string, object>
                    {
                        ["type"]              = "mesh3d",
                        ["x"]                 = xv,
                        ["y"]                 = yv,
                        ["z"]                 = zv,
                        ["alphahull"]         = alphahull,
                        ["opacity"]           = hullOpacity,
                        ["name"]              = name + " hull",
                        ["showlegend"]        = false
                    };
                    // mesh3d takes its colour as a top-level key, unlike the marker.color used on
                    // the scatter trace; without one, Plotly chooses the mesh colour.
                    if (rgbColor != null) ht["color"] = rgbColor;

                    traces.Add(new PlotlyTrace(ht));
                }
            }

            // List access sends all traces out as one flat list, not grouped per branch.
            DA.SetDataList(0, traces);
        }
    }
}
