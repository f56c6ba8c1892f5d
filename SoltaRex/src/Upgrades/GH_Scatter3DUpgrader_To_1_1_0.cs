/*
 * Upgrades a placed component of the UpgradeFrom type to the UpgradeTo type through
 * GH_ComponentUpgradeHelper. It maps all inputs and all outputs as a whole and does no per-slot
 * renumbering.
 */
using System;
using Grasshopper.Kernel;
using SoltaRex.Plugin.Components.Utils;

namespace SoltaRex.Upgrades {

    public class GH_Scatter3DUpgrader_To_1_1_0 : IGH_UpgradeObject {
        public DateTime Version => new DateTime(2026, 4, 15);
        public Guid UpgradeFrom => new Guid("5C0F9CE8-1E78-4B14-9A82-2E5130AD6286");
        public Guid UpgradeTo => new Guid("169BF5A6-4856-4283-BF21-AE44596A9392");
        
        public IGH_DocumentObject Upgrade(IGH_DocumentObject target, GH_Document document) {
            // Only components can be upgraded. Anything else returns null.
            if (target is not IGH_Component oldComp) return null;

            var helper = new GH_ComponentUpgradeHelper(oldComp, this.UpgradeTo);
            // Execute builds the replacement that is handed back to Grasshopper.
            return helper
                    .MapAllInputs()
                    .MapAllOutputs()
                    .Execute();
        }
    }
}
