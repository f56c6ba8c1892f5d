/*
 * Defines a hidden scatter-trace component with six fixed inputs (X, Y, Name, Mode, Color, Size),
 * which can be followed by a variable tail of optional extra inputs. Through
 * IGH_VariableParameterComponent, Grasshopper calls CanInsertParameter and CanRemoveParameter
 * before changing the inputs, then CreateParameter to build the new one. The _polyMode flag picks
 * which set of extras is offered. Solving does no plotting: each solve only posts a warning asking
 * for replacement with Scatter 2D or Poly Fit 2D, and the Traces output is left unset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using SoltaRex.Components.Params;

namespace SoltaRex.Components.Plots
{
    public class OBSOLETE_GH_Scatter2D_U1_2_1 : GH_Component, IGH_VariableParameterComponent
    {
        /// <summary>
        /// Selects the extras set: six polynomial-fit inputs when true, three hover/legend inputs
        /// when false. CanInsertParameter and CreateParameter must both read it the same way.
        /// </summary>
        private bool _polyMode;
        /// <summary>
        /// Number of fixed inputs registered in RegisterInputParams; extra inputs start at this
        /// index.
        /// </summary>
        private const int CoreParamCount = 6;

        public OBSOLETE_GH_Scatter2D_U1_2_1()
          : base("Scatter 2D", "Scatter", "Creates a 2D Plotly scatter trace with optional polynomial fitting.", "SoltaRex", "Plots")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override Bitmap Icon => Properties.Resources.Scatter2D;

        public override Guid ComponentGuid => new Guid("618EE1AC-99C9-4383-9AB7-6ED06206F29F");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("X", "X", "X values.", GH_ParamAccess.list);
            pManager.AddNumberParameter("Y", "Y", "Y values.", GH_ParamAccess.list);
            pManager.AddTextParameter("Name", "N", "Trace name shown in legend.", GH_ParamAccess.item, "");

            // Mode is stored as an integer with named values 0 to 3, so the input menu shows
            // labels while the data stays numeric.
            pManager.AddIntegerParameter("Mode", "M", "Drawing mode.", GH_ParamAccess.item, 0);
            // The cast relies on AddIntegerParameter having just added a Param_Integer at index 3.
            var modeParam = (Param_Integer)pManager[3];
            modeParam.AddNamedValue("Markers", 0);
            modeParam.AddNamedValue("Lines", 1);
            modeParam.AddNamedValue("Lines + Markers", 2);
            modeParam.AddNamedValue("Polynomial", 3);

            pManager.AddColourParameter("Color", "C", "Marker/line color.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Size", "S", "Marker size in pixels.", GH_ParamAccess.item, 8);

            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_PlotlyTrace(), "Traces", "T", "Plotly scatter trace(s).", GH_ParamAccess.list);
        }

        public bool CanInsertParameter(GH_ParameterSide side, int index)
        {
            if (side != GH_ParameterSide.Input) return false;
            // Caps the input count at core plus the size of the extras set, which is 12 in
            // polynomial mode and 9 otherwise. With 7 inputs and _polyMode false, insertion is
            // allowed only at index 7.
            int max = _polyMode ? CoreParamCount + 6 : CoreParamCount + 3;
            return index == Params.Input.Count && Params.Input.Count < max;
        }

        public bool CanRemoveParameter(GH_ParameterSide side, int index)
        {
            // Only the last extra can be removed, which keeps the extras' order matching the switch
            // in CreateParameter; the six core inputs stay fixed.
            return side == GH_ParameterSide.Input && index >= CoreParamCount && index == Params.Input.Count - 1;
        }

        public IGH_Param CreateParameter(GH_ParameterSide side, int index)
        {
            // Maps the absolute input index to a position in the extras list. Index 6 gives extra
            // 0, which is Degree or Hover Template depending on mode.
            int extra = index - CoreParamCount;
            if (_polyMode)
            {
                switch (extra)
                {
                    case 0: return new Param_Integer { Name = "Degree", NickName = "Degree", Description = "Polynomial degree.", Access = GH_ParamAccess.item, Optional = true };
                    case 1: return new Param_Boolean { Name = "Fit Only", NickName = "Fit Only", Description = "Output only fit curve.", Access = GH_ParamAccess.item, Optional = true };
                    case 2: return new Param_Colour { Name = "Poly Color", NickName = "Poly Color", Description = "Color for fit line.", Access = GH_ParamAccess.item, Optional = true };
                    case 3: return new Param_Boolean { Name = "Show R²", NickName = "Show R²", Description = "Show R² in trace name.", Access = GH_ParamAccess.item, Optional = true };
                    case 4: return new Param_String { Name = "Poly Trace Name", NickName = "Poly Trace Name", Description = "Custom fit trace name.", Access = GH_ParamAccess.item, Optional = true };
                    case 5: return new Param_String { Name = "Legend Group", NickName = "Legend Group", Description = "Legend group name.", Access = GH_ParamAccess.item, Optional = true };
                    // Positions outside the set return null; the limit in CanInsertParameter keeps
                    // insertions within range.
                    default: return null;
                }
            }
            else
            {
                switch (extra)
                {
                    case 0: return new Param_String { Name = "Hover Template", NickName = "Hover Template", Description = "Plotly hovertemplate string.", Access = GH_ParamAccess.item, Optional = true };
                    case 1: return new Param_String { Name = "Custom Data", NickName = "Custom Data", Description = "Per-point custom data.", Access = GH_ParamAccess.list, Optional = true };
                    case 2: return new Param_String { Name = "Legend Group", NickName = "Legend Group", Description = "Legend group name.", Access = GH_ParamAccess.item, Optional = true };
                    default: return null;
                }
            }
        }

        /// <summary>
        /// Accepts every removal request, because CanRemoveParameter already limits which input may
        /// go.
        /// </summary>
        public bool DestroyParameter(GH_ParameterSide side, int index) => true;

        public void VariableParameterMaintenance()
        {
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Reads no inputs and sets no output; the component only asks the user to swap it out.
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "This component is obsolete. Please replace it with Scatter 2D or Poly Fit 2D.");
        }

        private void TryGetDataByName<T>(IGH_DataAccess DA, string name, ref T value)
        {
            int idx = Params.Input.FindIndex(p => p.Name == name);
            if (idx >= 0) DA.GetData(idx, ref value);
        }

        private void TryGetDataListByName<T>(IGH_DataAccess DA, string name, List<T> list)
        {
            int idx = Params.Input.FindIndex(p => p.Name == name);
            if (idx >= 0) DA.GetDataList(idx, list);
        }
    }
}
