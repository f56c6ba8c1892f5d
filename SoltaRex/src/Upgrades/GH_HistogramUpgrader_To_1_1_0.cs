/*
 * Replaces a placed component of the UpgradeFrom type with one of the UpgradeTo type, moving wires
 * through GH_ComponentUpgradeHelper. Old input 0 stays at 0, old inputs 2 to 4 move to new slots 1
 * to 3, old input 1 gets no mapping, and outputs are mapped as a whole.
 */
using System;
using Grasshopper.Kernel;
using SoltaRex.Plugin.Components;
using SoltaRex.Plugin.Components.Utils;

namespace SoltaRex.Upgrades {
    
    public class GH_HistogramUpgrader_To_1_1_0 : IGH_UpgradeObject {
        public DateTime Version => new DateTime(2026, 4, 15);
        public Guid UpgradeFrom => new Guid("B7F19D30-C0AB-4E0A-AD14-291549FF8995");
        public Guid UpgradeTo => new Guid("F0F021A9-23E1-4571-81A5-0C01D59380F7");
        
        public IGH_DocumentObject Upgrade(IGH_DocumentObject target, GH_Document document) {
            // Objects that are not components get null back instead of an upgraded object.
            if (target is not IGH_Component oldComp) return null;

            var helper = new GH_ComponentUpgradeHelper(oldComp, this.UpgradeTo);
            // Each MapInput pairs an old slot with a new one. For example, old input 3 lands at
            // new input 2.
            return helper
                .MapInput(0, 0)
                .MapInput(2, 1)
                .MapInput(3, 2)
                .MapInput(4, 3)
                .MapAllOutputs()
                .Execute();
        }
    }
}
