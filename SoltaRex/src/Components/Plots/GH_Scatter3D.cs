/*
 * Builds one Plotly scatter3d trace from three equal-length number lists, with an optional name,
 * drawing mode, colour and marker size, and up to two extra string inputs appended after the seven
 * core inputs. CanInsertParameter and CanRemoveParameter allow changes only at the end of the
 * input list, and CreateParameter builds the extra that belongs at that position.
 * VariableParameterMaintenance then rewrites the extras' settings by position. SolveInstance reads
 * the extras at indices 7 and 8, so their meaning depends entirely on that fixed order. The
 * component outputs a single trace on an item output.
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
    /// <summary>
    /// 3D scatter trace component whose extra inputs are read by fixed position rather than by
    /// name.
    /// </summary>
    public class GH_Scatter3D : GH_Component, IGH_VariableParameterComponent
    {
        /// <summary>
        /// Marks where the extras start: index 7 is Hover Template and index 8 is Custom Data, in
        /// CreateParameter, VariableParameterMaintenance and SolveInstance alike.
        /// </summary>
        private const int CoreParamCount = 7; // X, Y, Z, Name, Mode, Color, Size

        public GH_Scatter3D()
            : base("Scatter 3D", "Scatter3D", "Creates a 3D Plotly scatter trace.", "SoltaRex", "Plots") { }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override Bitmap Icon => Resources.Scatter3D;
        /// <summary>
        /// Grasshopper matches saved instances to this component by this GUID, so it has to stay
        /// constant.
        /// </summary>
        public override Guid ComponentGuid => new Guid("169BF5A6-4856-4283-BF21-AE44596A9392");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("X", "X", "X values.", GH_ParamAccess.list);
            pManager.AddNumberParameter("Y", "Y", "Y values.", GH_ParamAccess.list);
            pManager.AddNumberParameter("Z", "Z", "Z values.", GH_ParamAccess.list);
            pManager.AddTextParameter("Name", "N", "Trace name shown in legend.", GH_ParamAccess.item, "");
            pManager.AddIntegerParameter("Mode", "M", "Drawing mode.", GH_ParamAccess.item, 0);
            pManager.AddColourParameter("Color", "C", "Marker/line color.", GH_ParamAccess.item);
            // The default of 4 matches the local default in SolveInstance.
            pManager.AddNumberParameter("Size", "S", "Marker size in pixels.", GH_ParamAccess.item, 4);

            // The cast relies on Mode being the fifth registered input. The named values 0, 1 and
            // 2 follow the order of modeStrings in SolveInstance.
            var modeParam = (Param_Integer)pManager[4];
            modeParam.AddNamedValue("Markers", 0);
            modeParam.AddNamedValue("Lines", 1);
            modeParam.AddNamedValue("Lines + Markers", 2);

            // X, Y and Z stay required, so a missing coordinate list ends the solve early.
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;
            pManager[6].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Item access, because each solve yields exactly one trace.
            pManager.AddParameter(new Param_PlotlyTrace(), "Trace", "T", "Plotly 3D scatter trace.", GH_ParamAccess.item);
        }

        // IGH_VariableParameterComponent
        public bool CanInsertParameter(GH_ParameterSide side, int index)
        {
            // Output parameters are never added.
            if (side != GH_ParameterSide.Input)
                return false;

            // Only allow inserting at the end, up to max 9 params (7 core + 2 extra)
            return index == Params.Input.Count && Params.Input.Count < 9;
        }

        public bool CanRemoveParameter(GH_ParameterSide side, int index)
        {
            if (side != GH_ParameterSide.Input)
                return false;

            // Only allow removing the last of the extra params (indices >= 7), so Custom Data never
            // shifts into Hover Template's place.
            return index >= CoreParamCount && index == Params.Input.Count - 1;
        }

        public IGH_Param CreateParameter(GH_ParameterSide side, int index)
        {
            // 0 creates the input at index 7 and 1 the input at index 8; any other offset yields
            // null.
            int extraIndex = index - CoreParamCount;

            // Custom Data uses list access so that it can carry one label per point. Hover
            // Template takes a single string.
            return extraIndex switch
            {
                0 => new Param_String
                {
                    Name = "Hover Template",
                    NickName = "Hover Template",
                    Description = "Plotly hovertemplate string. Use %{x}, %{y}, %{z}, %{customdata[0]}, etc. Append <extra></extra> to hide the trace name box.",
                    Access = GH_ParamAccess.item,
                    Optional = true
                },
                1 => new Param_String
                {
                    Name = "Custom Data",
                    NickName = "Custom Data",
                    Description = "Per-point custom data labels shown via %{customdata[0]} in the hover template.",
                    Access = GH_ParamAccess.list,
                    Optional = true
                },
                _ => null
            };
        }

        /// <summary>
        /// Returns true unconditionally. Which inputs can actually be removed is decided only by
        /// CanRemoveParameter.
        /// </summary>
        public bool DestroyParameter(GH_ParameterSide side, int index) => true;

        /// <summary>
        /// Re-adds the Mode values. It then overwrites the name, nickname, description, access and
        /// optional flag of the inputs at 7 and 8, so they match what SolveInstance reads at those
        /// positions whatever their current settings.
        /// </summary>
        public void VariableParameterMaintenance()
        {
            // Keep Mode enum values up to date
            if (Params.Input.Count > 4 && Params.Input[4] is Param_Integer modeParam)
            {
                modeParam.AddNamedValue("Markers", 0);
                modeParam.AddNamedValue("Lines", 1);
                modeParam.AddNamedValue("Lines + Markers", 2);
            }

            // Normalize extra param names
            if (Params.Input.Count > CoreParamCount)
            {
                // These values repeat those in CreateParameter, so the two places must be changed
                // together.
                Params.Input[CoreParamCount].Name = "Hover Template";
                Params.Input[CoreParamCount].NickName = "Hover Template";
                Params.Input[CoreParamCount].Description = "Plotly hovertemplate string. Use %{x}, %{y}, %{z}, %{customdata[0]}, etc. Append <extra></extra> to hide the trace name box.";
                Params.Input[CoreParamCount].Access = GH_ParamAccess.item;
                Params.Input[CoreParamCount].Optional = true;
            }

            // Index 8 exists only when all 9 inputs are present.
            if (Params.Input.Count > 8)
            {
                Params.Input[8].Name = "Custom Data";
                Params.Input[8].NickName = "Custom Data";
                Params.Input[8].Description = "Per-point custom data labels shown via %{customdata[0]} in the hover template.";
                Params.Input[8].Access = GH_ParamAccess.list;
                Params.Input[8].Optional = true;
            }
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<double> xList = new();
            List<double> yList = new();
            List<double> zList = new();

            // If any of the three lists has no data, the component stops without setting any
            // output.
            if (!DA.GetDataList(0, xList) || !DA.GetDataList(1, yList) || !DA.GetDataList(2, zList))
                return;

            // Points are paired by index, so all three counts must match. For example, 5, 5 and 4
            // values give this error.
            if (xList.Count != yList.Count || xList.Count != zList.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "X, Y and Z lists must have the same length.");
                return;
            }

            string name = "";
            int mode = 0;
            Color color = Color.Empty;
            // Used when Size is left empty, because GetData leaves this value untouched.
            double size = 4;

            DA.GetData(3, ref name);
            DA.GetData(4, ref mode);
            // GetData returns false when Color is empty; the marker then carries only a size and
            // Plotly picks the colour.
            bool useColor = DA.GetData(5, ref color);
            DA.GetData(6, ref size);

            string[] modeStrings = { "markers", "lines", "lines+markers" };
            // An out-of-range Mode falls back to "markers". For example, mode 3 or −1 gives
            // "markers".
            string modeStr = mode >= 0 && mode < modeStrings.Length ? modeStrings[mode] : "markers";

            // Size is always written, even when no colour is given.
            var marker = new Dictionary<string, object> { { "size", size } };
            if (useColor)
                marker["color"] = $"rgb({color.R},{color.G},{color.B})";

            var dict = new Dictionary<string, object>
            {
                { "type", "scatter3d" },
                { "x", xList },
                { "y", yList },
                { "z", zList },
                { "mode", modeStr },
                { "marker", marker }
            };

            // An empty or whitespace name leaves the key out.
            if (!string.IsNullOrWhiteSpace(name))
                dict["name"] = name;

            // Extract variable inputs
            string hoverTemplate = "";
            var customDataList = new List<string>();

            // The count guard keeps these positional reads from hitting indices that do not exist
            // when the extras are absent.
            if (Params.Input.Count > CoreParamCount)
                DA.GetData(CoreParamCount, ref hoverTemplate);
            // If only Hover Template is present, the list stays empty, and no customdata key is
            // written.
            if (Params.Input.Count > 8)
                DA.GetDataList(8, customDataList);

            if (!string.IsNullOrWhiteSpace(hoverTemplate))
                dict["hovertemplate"] = hoverTemplate;
            if (customDataList.Count > 0)
            {
                // Each label is wrapped in a one-element array, so the hover template can reach it
                // as %{customdata[0]}.
                dict["customdata"] = customDataList.Select(s => new[] { s }).ToArray();
                // Labels have no visible effect unless a template references them, so the user is
                // warned.
                if (string.IsNullOrWhiteSpace(hoverTemplate))
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                        "Custom Data is connected but no Hover Template is set. Use %{customdata[0]} in the HT input to display it.");
            }

            // Sets the trace directly on the item output, without wrapping it in a list.
            DA.SetData(0, new PlotlyTrace(dict));
        }
    }
}
