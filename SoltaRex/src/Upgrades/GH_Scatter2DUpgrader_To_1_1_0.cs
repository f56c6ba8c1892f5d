/*
 * Holds two chained upgrade steps for one component line. The first turns the UpgradeFrom type
 * into an intermediate type. The second takes that intermediate id as its UpgradeFrom and carries
 * the component on to the newest type. Both steps map every input and every output as a whole,
 * with no per-slot remapping.
 */
using System;
using Grasshopper.Kernel;
using SoltaRex.Plugin.Components.Utils;

namespace SoltaRex.Upgrades {

    public class GH_Scatter2DUpgrader_To_1_1_0 : IGH_UpgradeObject {
        public DateTime Version => new DateTime(2026, 4, 15);
        public Guid UpgradeFrom => new Guid("9f50d67b-4cb5-41fd-93c2-bea0260c851f");
        public Guid UpgradeTo => new Guid("618EE1AC-99C9-4383-9AB7-6ED06206F29F");
        
        public IGH_DocumentObject Upgrade(IGH_DocumentObject target, GH_Document document) {
            // A target that is not a component yields null rather than an upgraded object.
            if (target is not IGH_Component oldComp) return null;

            var helper = new GH_ComponentUpgradeHelper(oldComp, this.UpgradeTo);
            // No MapInput calls appear here, so no slot is renumbered in this step.
            return helper
                    .MapAllInputs()
                    .MapAllOutputs()
                    .Execute();
        }
    }
    
    /// <summary>
    /// The second step in the chain, applied to components produced by the first step or saved in
    /// that intermediate form.
    /// </summary>
    public class GH_Scatter2DUpgrader_To_1_2_2 : IGH_UpgradeObject {
        public DateTime Version => new DateTime(2026, 4, 21);
        /// <summary>
        /// This must equal the first class's UpgradeTo, or components already upgraded once would
        /// have no path to the newest type.
        /// </summary>
        public Guid UpgradeFrom => new Guid("618EE1AC-99C9-4383-9AB7-6ED06206F29F");
        public Guid UpgradeTo => new Guid("CC06D26F-E676-4591-A64C-0699500687CA");
        
        public IGH_DocumentObject Upgrade(IGH_DocumentObject target, GH_Document document) {
            if (target is not IGH_Component oldComp) return null;

            var helper = new GH_ComponentUpgradeHelper(oldComp, this.UpgradeTo);
            // Same all-inputs, all-outputs mapping as the first step, so this step renumbers no
            // slot either.
            return helper
                    .MapAllInputs()
                    .MapAllOutputs()
                    .Execute();
        }
    }
}
