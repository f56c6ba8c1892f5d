/*
 * Wraps PlotlyTrace as a hidden Grasshopper persistent parameter, used for trace inputs and
 * outputs. A new instance starts as an empty PlotlyTrace. Both prompt overrides return cancel, so
 * a user cannot set traces by hand and they must arrive through wires.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;

namespace SoltaRex.Components.Params
{
    public class Param_PlotlyTrace : GH_PersistentParam<PlotlyTrace>
    {
        public Param_PlotlyTrace() : base("Trace", "Trace", "A Plotly chart trace.", "SoltaRex", "Params") { }

        public override GH_Exposure Exposure => GH_Exposure.hidden;
        public override Guid ComponentGuid => new Guid("6c3a5de8-b23e-47b9-8bef-c87381ce8086");
        protected override Bitmap Icon => Properties.Resources.Trace;
        protected override PlotlyTrace InstantiateT() => new PlotlyTrace();
        protected override GH_GetterResult Prompt_Singular(ref PlotlyTrace value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<PlotlyTrace> values) => GH_GetterResult.cancel;
    }
}
