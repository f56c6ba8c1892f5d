/*
 * Fits a least-squares polynomial of a chosen degree to paired X/Y lists and turns the result into
 * Plotly trace dictionaries for the Grasshopper canvas. SolveInstance reads the inputs at the
 * positions RegisterInputParams gives them and checks the list lengths and the degree. It then
 * builds an optional markers trace for the raw points, calls MathNet's Fit.Polynomial, and samples
 * the result through Evaluate into a 200-point line trace. The R² from the residuals at the
 * original points goes to its own output and can also be appended to the fit trace's name.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using MathNet.Numerics;
using SoltaRex.Components.Params;
using SoltaRex.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace SoltaRex.Components.Plots
{
    public class GH_PolyFit2D : GH_Component
    {
        public GH_PolyFit2D()
            : base("Poly Fit 2D", "PolyFit", "Fits a polynomial curve to 2D scatter data and outputs Plotly traces.", "SoltaRex", "Plots") { }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Resources.PolyFit2D;
        public override Guid ComponentGuid => new Guid("461C01E8-180B-439C-AAFB-D2BDDE7FC8F9");

        /// <summary>
        /// Input positions 0 to 10 are the indices SolveInstance passes to GetData, so reordering
        /// or inserting an input here needs the same change there.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("X", "X", "X values.", GH_ParamAccess.list);
            pManager.AddNumberParameter("Y", "Y", "Y values.", GH_ParamAccess.list);
            pManager.AddTextParameter("Name", "N", "Scatter trace name shown in legend.", GH_ParamAccess.item, "");
            pManager.AddColourParameter("Color", "C", "Scatter marker color.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Size", "S", "Marker size in pixels.", GH_ParamAccess.item, 8);
            pManager.AddIntegerParameter("Degree", "D", "Polynomial degree (1=linear, 2=quadratic, etc.)", GH_ParamAccess.item, 2);
            pManager.AddBooleanParameter("Fit Only", "FO", "If true, output only the fit curve without the scatter points.", GH_ParamAccess.item, false);
            pManager.AddColourParameter("Fit Color", "FC", "Color for the polynomial fit line.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Show R²", "R²", "Show R² value in the fit trace name.", GH_ParamAccess.item, false);
            pManager.AddTextParameter("Fit Name", "FN", "Custom name for the fit trace. Defaults to 'Poly Fit'.", GH_ParamAccess.item, "");
            pManager.AddTextParameter("Legend Group", "LG", "Legend group name. Traces sharing the same group are toggled together.", GH_ParamAccess.item, "");

            // Only X and Y stay required; the rest fall back to the defaults given above or, for
            // the two colour inputs that have none, to Color.Empty in SolveInstance.
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;
            pManager[6].Optional = true;
            pManager[7].Optional = true;
            pManager[8].Optional = true;
            pManager[9].Optional = true;
            pManager[10].Optional = true;
        }

        /// <summary>
        /// Output 0 holds one or two traces and output 1 the R² value.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_PlotlyTrace(), "Traces", "T", "Plotly scatter and/or fit trace(s).", GH_ParamAccess.list);
            pManager.AddNumberParameter("R²", "R²", "R² goodness of fit.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<double> xList = new();
            List<double> yList = new();

            // If either required list cannot be read, the component produces nothing for this
            // iteration.
            if (!DA.GetDataList(0, xList) || !DA.GetDataList(1, yList))
                return;

            if (xList.Count != yList.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "X and Y lists must have the same length.");
                return;
            }

            // These locals are the defaults: an optional input that supplies nothing leaves its
            // variable as set here.
            string name = "";
            Color markerColor = Color.Empty;
            double size = 8;
            int degree = 2;
            bool fitOnly = false;
            Color fitColor = Color.Empty;
            bool showR2 = false;
            string fitName = "";
            string legendGroup = "";

            DA.GetData(2, ref name);
            DA.GetData(3, ref markerColor);
            DA.GetData(4, ref size);
            DA.GetData(5, ref degree);
            DA.GetData(6, ref fitOnly);
            DA.GetData(7, ref fitColor);
            DA.GetData(8, ref showR2);
            DA.GetData(9, ref fitName);
            DA.GetData(10, ref legendGroup);

            // A fit of degree d needs at least d + 1 points.
            if (degree < 0 || xList.Count <= degree)
            {
                // This check also rejects empty input, because with zero points any degree of 0 or
                // more fails; three points allow degrees 0 to 2.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Degree must be at least 0 and less than the number of points.");
                return;
            }

            var traces = new List<PlotlyTrace>();

            // With Fit Only set, the scatter trace is skipped, but the fit and R² are still
            // computed from the same points.
            if (!fitOnly)
            {
                // The raw lists go in unchanged, so points keep their input order; an empty marker
                // colour is passed to CreateMarker as null.
                var scatterData = new Dictionary<string, object>
                {
                    { "type", "scatter" },
                    { "x", xList },
                    { "y", yList },
                    { "mode", "markers" },
                    { "marker", PlotlyHelper.CreateMarker(size, markerColor.IsEmpty ? null : markerColor) }
                };
                PlotlyHelper.ApplyName(scatterData, name);
                // A blank or whitespace group adds no legendgroup key to the trace.
                if (!string.IsNullOrWhiteSpace(legendGroup))
                    scatterData["legendgroup"] = legendGroup;
                traces.Add(new PlotlyTrace(scatterData));
            }

            // Compute polynomial fit
            double[] coeffs = Fit.Polynomial(xList.ToArray(), yList.ToArray(), degree);
            // The curve is sampled only across the data's own X range.
            double minX = xList.Min();
            double maxX = xList.Max();
            // Gives 200 evenly spaced X values from minX to maxX inclusive: i=0 gives minX and
            // i=199 gives maxX. For minX=0 and maxX=10 the step is 10/199, about 0.0503. If all X
            // are equal, every sample is that same X.
            var fitXs = Enumerable.Range(0, 200).Select(i => minX + (maxX - minX) * i / 199).ToList();
            // Evaluate expects the coefficients lowest power first, which is the order MathNet's
            // Fit.Polynomial returns them in.
            var fitYs = fitXs.Select(x => Evaluate(coeffs, x)).ToList();

            // R²
            double yMean = yList.Average();
            // Residuals are taken at the original points, not at the 200 samples. Zip pairs Y and
            // X by index, and the earlier length check keeps them aligned.
            double ssRes = yList.Zip(xList, (y, x) => y - Evaluate(coeffs, x)).Sum(r => r * r);
            double ssTot = yList.Sum(y => (y - yMean) * (y - yMean));
            // R² = 1 − SSres/SStot. For example, SSres=2 and SStot=8 give 0.75. When all Y are equal
            // SStot is 0 and the fit is exact, so R² is 1.
            double r2 = ssTot > 0 ? 1 - ssRes / ssTot : 1;

            // A blank Fit Name falls back to Poly Fit; with Show R² on and r2=0.75 the name
            // becomes Poly Fit (R²=0.750).
            string lineName = string.IsNullOrWhiteSpace(fitName) ? "Poly Fit" : fitName;
            if (showR2)
                lineName += $" (R²={r2:F3})";
            // A missing Fit Color draws the line red. The hovertemplate shows both coordinates to
            // two decimals, and the empty extra tag hides the trace name box.
            var lineData = new Dictionary<string, object>
            {
                { "type", "scatter" },
                { "x", fitXs },
                { "y", fitYs },
                { "mode", "lines" },
                { "line", new Dictionary<string, object>
                    {
                        { "color", fitColor == Color.Empty ? "red" : PlotlyHelper.ColorToRgb(fitColor) },
                        { "width", 2 }
                    }
                },
                { "name", lineName },
                { "hovertemplate", "%{x:.2f}, %{y:.2f}<extra></extra>" }
            };
            if (!string.IsNullOrWhiteSpace(legendGroup))
                lineData["legendgroup"] = legendGroup;
            traces.Add(new PlotlyTrace(lineData));

            // Output 0 gets the scatter trace first when it exists, then the fit line.
            DA.SetDataList(0, traces);
            DA.SetData(1, r2);
        }

        /// <summary>
        /// Sums c[i]·x^i by carrying a running power instead of calling Math.Pow. For coeffs {1, 2,
        /// 3} and x=2 it adds 1, then 4, then 12, giving 17; empty coeffs give 0.
        /// </summary>
        private static double Evaluate(double[] coeffs, double x)
        {
            double result = 0;
            double xPow = 1;
            foreach (double c in coeffs)
            {
                result += c * xPow;
                xPow *= x;
            }
            return result;
        }
    }
}
