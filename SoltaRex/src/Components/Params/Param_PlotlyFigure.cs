/*
 * Wraps PlotlyFigure as a Grasshopper persistent parameter so figures can pass between components.
 * It is hidden from the toolbar and creates an empty PlotlyFigure when a new instance is needed.
 * Both prompt overrides return cancel, so a user cannot set a value by hand.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;

namespace SoltaRex.Components.Params
{
    public class Param_PlotlyFigure : GH_PersistentParam<PlotlyFigure>
    {
        public Param_PlotlyFigure() : base("Figure", "Figure", "A Plotly figure.", "SoltaRex", "Params") { }

        public override GH_Exposure Exposure => GH_Exposure.hidden;
        public override Guid ComponentGuid => new Guid("85341120-f739-4113-80be-3912a96c8ba9");
        protected override Bitmap Icon => Properties.Resources.Figure;
        protected override PlotlyFigure InstantiateT() => new PlotlyFigure();
        protected override GH_GetterResult Prompt_Singular(ref PlotlyFigure value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<PlotlyFigure> values) => GH_GetterResult.cancel;
    }
}
