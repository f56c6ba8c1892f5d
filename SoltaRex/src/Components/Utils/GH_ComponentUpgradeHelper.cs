using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;

namespace SoltaRex.Plugin.Components.Utils
{
    /// <summary>
    /// Swaps an obsolete component for the current one of the given Guid: the new component takes the
    /// old one's place and nickname, the wires of each mapped input and those of the outputs, and the
    /// old component is removed with whatever wires were left unmapped.
    /// </summary>
    public class GH_ComponentUpgradeHelper
    {
        private readonly IGH_Component _oldComponent;
        private readonly Guid _upgradeTo;
        private readonly Dictionary<int, int> _inputMap = new Dictionary<int, int>();
        private bool _mapAllInputs;
        private bool _mapAllOutputs;

        public GH_ComponentUpgradeHelper(IGH_Component oldComponent, Guid upgradeTo)
        {
            _oldComponent = oldComponent;
            _upgradeTo = upgradeTo;
        }

        public GH_ComponentUpgradeHelper MapInput(int from, int to)
        {
            _inputMap[from] = to;
            return this;
        }

        public GH_ComponentUpgradeHelper MapAllInputs()
        {
            _mapAllInputs = true;
            return this;
        }

        public GH_ComponentUpgradeHelper MapAllOutputs()
        {
            _mapAllOutputs = true;
            return this;
        }

        /// <summary>
        /// Returns the new component, or null when the old one is in no document or the target Guid is
        /// not a loaded component.
        /// </summary>
        public IGH_Component Execute()
        {
            var document = _oldComponent.OnPingDocument();
            if (document == null || !(Instances.ComponentServer.EmitObject(_upgradeTo) is IGH_Component newComponent))
                return null;

            var oldParams = _oldComponent.Params;
            var newParams = newComponent.Params;
            if (_mapAllInputs)
            {
                // A variable component first gets the extra inputs the old one had, added the way a
                // user adds them, so extras such as Hover Template keep their wires.
                if (newComponent is IGH_VariableParameterComponent variable)
                {
                    while (newParams.Input.Count < oldParams.Input.Count &&
                           variable.CanInsertParameter(GH_ParameterSide.Input, newParams.Input.Count))
                    {
                        var param = variable.CreateParameter(GH_ParameterSide.Input, newParams.Input.Count);
                        if (param == null) break;
                        newParams.RegisterInputParam(param, newParams.Input.Count);
                    }
                    variable.VariableParameterMaintenance();
                }
                for (int i = 0; i < Math.Min(oldParams.Input.Count, newParams.Input.Count); i++)
                    _inputMap[i] = i;
            }

            newComponent.NickName = _oldComponent.NickName;
            newComponent.Attributes.Pivot = _oldComponent.Attributes.Pivot;
            document.AddObject(newComponent, false);

            foreach (var map in _inputMap)
            {
                var oldInput = oldParams.Input[map.Key];
                foreach (var source in oldInput.Sources.ToList())
                {
                    oldInput.RemoveSource(source);
                    newParams.Input[map.Value].AddSource(source);
                }
            }

            if (_mapAllOutputs)
            {
                for (int i = 0; i < Math.Min(oldParams.Output.Count, newParams.Output.Count); i++)
                    foreach (var recipient in oldParams.Output[i].Recipients.ToList())
                        recipient.ReplaceSource(oldParams.Output[i], newParams.Output[i]);
            }

            document.RemoveObject(_oldComponent, false);
            return newComponent;
        }
    }
}
