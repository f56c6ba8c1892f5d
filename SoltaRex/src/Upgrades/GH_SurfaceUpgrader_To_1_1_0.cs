/*
 * Converts a placed component of the UpgradeFrom type to the UpgradeTo type, moving wires through
 * GH_ComponentUpgradeHelper. Input 0 keeps its slot, old inputs 2 and 3 move down to 1 and 2, old
 * input 1 has no mapping, and outputs are mapped as a whole.
 */
using System;
using Grasshopper.Kernel;
using SoltaRex.Plugin.Components.Utils;

namespace SoltaRex.Upgrades {

    public class GH_SurfaceUpgrader_To_1_1_0 : IGH_UpgradeObject {
        public DateTime Version => new DateTime(2026, 4, 15);
        public Guid UpgradeFrom => new Guid("AD7C5B09-1854-48E1-9AC5-D5CFA44BE4A9");
        public Guid UpgradeTo => new Guid("8921815A-B853-4954-9C91-915C68BA4D6C");
        
        public IGH_DocumentObject Upgrade(IGH_DocumentObject target, GH_Document document) {
            // A target that is not a component ends the upgrade with null.
            if (target is not IGH_Component oldComp) return null;

            var helper = new GH_ComponentUpgradeHelper(oldComp, this.UpgradeTo);
            // For example, a wire on old input 3 is attached to new input 2.
            return helper
                .MapInput(0, 0)
                .MapInput(2, 1)
                .MapInput(3, 2)
                .MapAllOutputs()
                .Execute();
        }
    }
}
