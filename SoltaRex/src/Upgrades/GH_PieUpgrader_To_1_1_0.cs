/*
 * Upgrades a placed component of the UpgradeFrom type to the UpgradeTo type by pairing old
 * parameter slots with new ones through GH_ComponentUpgradeHelper. Inputs 0 and 1 keep their
 * places, old input 3 becomes new input 2, and old input 2 is left unmapped.
 */
using System;
using Grasshopper.Kernel;
using SoltaRex.Plugin.Components.Utils;

namespace SoltaRex.Upgrades {

    public class GH_PieUpgrader_To_1_1_0 : IGH_UpgradeObject {
        public DateTime Version => new DateTime(2026, 4, 15);
        public Guid UpgradeFrom => new Guid("53D9243D-7256-4B9F-9371-BA347F40D895");
        public Guid UpgradeTo => new Guid("ACCDD4C6-FAB0-4428-979A-8969DE5DE18B");
        
        public IGH_DocumentObject Upgrade(IGH_DocumentObject target, GH_Document document) {
            // Non-component objects return null and no replacement is built.
            if (target is not IGH_Component oldComp) return null;

            var helper = new GH_ComponentUpgradeHelper(oldComp, this.UpgradeTo);
            // Execute's result is the object returned to Grasshopper as the upgrade.
            return helper
                .MapInput(0, 0)
                .MapInput(1, 1)
                .MapInput(3, 2)
                .MapAllOutputs()
                .Execute();
        }
    }
}
