/*
 * Wraps PlotlyLayout as a hidden Grasshopper persistent parameter that carries layout settings
 * between components. InstantiateT supplies a default PlotlyLayout. Because both prompt overrides
 * return cancel, a value can only come from an upstream connection, never from manual entry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;

namespace SoltaRex.Components.Params
{
    public class Param_PlotlyLayout : GH_PersistentParam<PlotlyLayout>
    {
        public Param_PlotlyLayout() : base("Layout", "Layout", "Plotly figure layout settings.", "SoltaRex", "Params") { }

        public override GH_Exposure Exposure => GH_Exposure.hidden;
        public override Guid ComponentGuid => new Guid("3e743f83-4218-4d7e-a90d-8b39b36eb88f");
        protected override Bitmap Icon => Properties.Resources.Layout;
        protected override PlotlyLayout InstantiateT() => new PlotlyLayout();
        protected override GH_GetterResult Prompt_Singular(ref PlotlyLayout value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<PlotlyLayout> values) => GH_GetterResult.cancel;
    }
}
