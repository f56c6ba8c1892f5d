/*
 * Builds a single Plotly scatter trace from paired X/Y lists with a drawing mode, colour and
 * marker size, and lets the user append up to three optional inputs: hover template, per-point
 * custom data and legend group. The variable-parameter methods allow inputs to be added or removed
 * only at the end of the list. CreateParameter picks each new input from its position past the six
 * core inputs, so the extras always appear in that fixed order. SolveInstance reads the core
 * inputs by index and the extras by name, since any extra may be absent, and copies only non-blank
 * extras into the trace dictionary.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using SoltaRex.Components.Params;
using SoltaRex.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace SoltaRex.Components.Plots
{
    public class GH_Scatter2D : GH_Component, IGH_VariableParameterComponent
    {
        /// <summary>
        /// Number of fixed inputs registered in RegisterInputParams; positions from here on belong
        /// to the optional extras.
        /// </summary>
        private const int CoreParamCount = 6; // X, Y, Name, Mode, Color, Size

        public GH_Scatter2D()
            : base("Scatter 2D", "Scatter", "Creates a 2D Plotly scatter trace.", "SoltaRex", "Plots") { }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Resources.Scatter2D;
        public override Guid ComponentGuid => new Guid("CC06D26F-E676-4591-A64C-0699500687CA");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("X", "X", "X values.", GH_ParamAccess.list);
            pManager.AddNumberParameter("Y", "Y", "Y values.", GH_ParamAccess.list);
            pManager.AddTextParameter("Name", "N", "Trace name shown in legend.", GH_ParamAccess.item, "");
            pManager.AddIntegerParameter("Mode", "M", "Drawing mode.", GH_ParamAccess.item, 0);
            pManager.AddColourParameter("Color", "C", "Marker/line color.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Size", "S", "Marker size in pixels.", GH_ParamAccess.item, 8);

            // Named values let the Mode input offer the choices 0 to 2; SolveInstance maps the
            // same numbers to Plotly mode strings in the same order.
            var modeParam = (Param_Integer)pManager[3];
            modeParam.AddNamedValue("Markers", 0);
            modeParam.AddNamedValue("Lines", 1);
            modeParam.AddNamedValue("Lines + Markers", 2);

            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_PlotlyTrace(), "Traces", "T", "Plotly scatter trace(s).", GH_ParamAccess.list);
        }

        // IGH_VariableParameterComponent
        public bool CanInsertParameter(GH_ParameterSide side, int index)
        {
            // Inputs can only be appended at the end, and only while fewer than nine exist, which
            // is the six core inputs plus the three extras CreateParameter knows.
            return side == GH_ParameterSide.Input && index == Params.Input.Count && Params.Input.Count < 9;
        }

        public bool CanRemoveParameter(GH_ParameterSide side, int index)
        {
            // Only the last of the extras past the six core inputs can be removed, so each extra
            // keeps the position CreateParameter assigns it; the core inputs are always kept.
            return side == GH_ParameterSide.Input && index >= CoreParamCount && index == Params.Input.Count - 1;
        }

        public IGH_Param CreateParameter(GH_ParameterSide side, int index)
        {
            // The offset past the core inputs selects the extra: position 6 gives Hover Template,
            // 7 gives Custom Data and 8 gives Legend Group; any other position yields null. These
            // Name strings are the keys SolveInstance looks up, so renaming one here must be
            // matched there.
            return (index - CoreParamCount) switch
            {
                0 => new Param_String
                {
                    Name = "Hover Template",
                    NickName = "HT",
                    Description = "Plotly hovertemplate string. Use %{x}, %{y}, %{customdata[0]}, etc. Append <extra></extra> to hide the trace name box.",
                    Access = GH_ParamAccess.item,
                    Optional = true
                },
                1 => new Param_String
                {
                    Name = "Custom Data",
                    NickName = "CD",
                    Description = "Per-point custom data labels shown via %{customdata[0]} in the hover template.",
                    Access = GH_ParamAccess.list,
                    Optional = true
                },
                2 => new Param_String
                {
                    Name = "Legend Group",
                    NickName = "LG",
                    Description = "Legend group name. Traces sharing the same group are toggled together in the legend.",
                    Access = GH_ParamAccess.item,
                    Optional = true
                },
                _ => null
            };
        }

        /// <summary>
        /// Always allows destruction; which inputs may be removed is decided by CanRemoveParameter
        /// alone.
        /// </summary>
        public bool DestroyParameter(GH_ParameterSide side, int index) => true;

        /// <summary>
        /// Re-applies the Mode named values after the input list changes, and runs only when a
        /// fourth input exists and is a Param_Integer.
        /// </summary>
        public void VariableParameterMaintenance()
        {
            // Keep Mode enum values up to date
            if (Params.Input.Count > 3 && Params.Input[3] is Param_Integer modeParam)
            {
                modeParam.AddNamedValue("Markers", 0);
                modeParam.AddNamedValue("Lines", 1);
                modeParam.AddNamedValue("Lines + Markers", 2);
            }
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<double> xList = new();
            List<double> yList = new();

            if (!DA.GetDataList(0, xList) || !DA.GetDataList(1, yList))
                return;

            if (xList.Count != yList.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "X and Y lists must have the same length.");
                return;
            }

            string name = "";
            int mode = 0;
            Color color = Color.Empty;
            double size = 8;

            DA.GetData(2, ref name);
            DA.GetData(3, ref mode);
            DA.GetData(4, ref color);
            DA.GetData(5, ref size);

            // Order matches the named values 0, 1 and 2 on Mode; MapIndex is given markers as the
            // fallback for other mode values.
            string[] modeStrings = { "markers", "lines", "lines+markers" };
            string modeStr = PlotlyHelper.MapIndex(mode, modeStrings, "markers");

            // X and Y are stored as the input lists, and an empty colour is passed to CreateMarker
            // as null.
            var data = new Dictionary<string, object>
            {
                { "type", "scatter" },
                { "x", xList },
                { "y", yList },
                { "mode", modeStr },
                { "marker", PlotlyHelper.CreateMarker(size, color.IsEmpty ? null : color) }
            };
            PlotlyHelper.ApplyName(data, name);

            // Extract variable inputs by name
            string hoverTemplate = "";
            // These defaults stay in place for any extra input that is not present, so absent
            // extras add nothing to the trace.
            var customDataList = new List<string>();
            string legendGroup = "";

            // Lookup by name works whether or not earlier extras exist, and does nothing when the
            // named input is missing.
            TryGetDataByName<string>(DA, "Hover Template", ref hoverTemplate);
            TryGetDataListByName<string>(DA, "Custom Data", customDataList);
            TryGetDataByName<string>(DA, "Legend Group", ref legendGroup);

            if (!string.IsNullOrWhiteSpace(hoverTemplate))
                data["hovertemplate"] = hoverTemplate;
            if (customDataList.Count > 0)
            {
                // Each label is wrapped in a one-element array so %{customdata[0]} resolves per
                // point; for labels A and B the value becomes [[A], [B]].
                data["customdata"] = customDataList.Select(s => new[] { s }).ToArray();
                if (string.IsNullOrWhiteSpace(hoverTemplate))
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                        "Custom Data is connected but no Hover Template is set. Use %{customdata[0]} in the HT input to display it.");
            }
            if (!string.IsNullOrWhiteSpace(legendGroup))
                data["legendgroup"] = legendGroup;

            // Output is always a one-element list, matching the list access of the Traces output.
            DA.SetDataList(0, new List<PlotlyTrace> { new PlotlyTrace(data) });
        }

        /// <summary>
        /// Leaves value unchanged when no input carries this Name; if names repeat, the first
        /// matching input is used.
        /// </summary>
        private void TryGetDataByName<T>(IGH_DataAccess DA, string name, ref T value)
        {
            int index = Params.Input.FindIndex(p => p.Name == name);
            if (index >= 0)
                DA.GetData(index, ref value);
        }

        /// <summary>
        /// List counterpart of TryGetDataByName: it fills the caller's list from the named input,
        /// and the list stays as passed when no input has that name.
        /// </summary>
        private void TryGetDataListByName<T>(IGH_DataAccess DA, string name, List<T> list)
        {
            int index = Params.Input.FindIndex(p => p.Name == name);
            if (index >= 0)
                DA.GetDataList(index, list);
        }
    }
}
