/*
 * Registers the plugin with Grasshopper. SCInfo supplies the assembly's name, icon, description,
 * identity, author details and version. SCTabProperties runs as a load-priority hook and sets the
 * "SoltaRex" category's icon, one-letter symbol and short name, then lets loading continue.
 */
using System;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;
using SoltaRex.Properties;

namespace SoltaRex {

    public class SCInfo : GH_AssemblyInfo {
        public override string Name => "SoltaRex";
        public override Bitmap Icon => Resources.Icon;
        public override string Description => "A Grasshopper plugin for creating and visualizing interactive Plotly charts. " +
                                               "Generate bar, scatter, surface, heatmap, violin, and more chart types " +
                                               "directly in Rhinoceros.";
        /// <summary>
        /// Grasshopper identifies the assembly by this Id, so it has to stay fixed across builds.
        /// </summary>
        public override Guid Id => new Guid("2e872be7-90c2-496a-b80c-f2623c249347");
        public override string AuthorName => "Jane Doe, Example Studio";
        public override string AuthorContact => "jane.doe@studio.example";
        /// <summary>
        /// Read from the compiled assembly's metadata, so it follows the assembly version attribute
        /// rather than a literal string.
        /// </summary>
        public override string AssemblyVersion => GetType().Assembly.GetName().Version.ToString(); 
    }

    public class SCTabProperties : GH_AssemblyPriority {
        public override GH_LoadingInstruction PriorityLoad() {
            var Server = Instances.ComponentServer;
            // All three calls key on the same category string, which must match exactly for the
            // settings to apply to one tab.
            Server.AddCategoryIcon("SoltaRex", Resources.Icon);
            Server.AddCategorySymbolName("SoltaRex", 'S');
            Server.AddCategoryShortName("SoltaRex", "SC");
            // Proceed tells Grasshopper to keep loading the assembly once the category settings
            // are in place.
            return GH_LoadingInstruction.Proceed;
        }
    }
}
