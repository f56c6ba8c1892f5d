// Stand-in for the Grasshopper SDK: the document. A solution computes every active object once, each
// after the objects wired into it; the host's upgrade step swaps obsolete objects through the loaded
// upgraders until none applies.
using System.Collections.Generic;
using System.Linq;

namespace Grasshopper.Kernel
{
    public class GH_Document
    {
        private readonly List<IGH_DocumentObject> m_objects = new List<IGH_DocumentObject>();

        public IList<IGH_DocumentObject> Objects => m_objects.AsReadOnly();

        public bool AddObject(IGH_DocumentObject obj, bool update)
        {
            m_objects.Add(obj);
            ((GH_DocumentObject)obj).m_document = this;
            obj.AddedToDocument(this);
            if (update) NewSolution(false);
            return true;
        }

        /// <summary>Takes the object out with all its wires.</summary>
        public bool RemoveObject(IGH_DocumentObject obj, bool update)
        {
            if (!m_objects.Remove(obj)) return false;
            if (obj is GH_ActiveObject active)
            {
                foreach (var input in active.Inputs)
                    foreach (var source in input.Sources.ToList()) input.RemoveSource(source);
                foreach (var output in active.Outputs)
                    foreach (var recipient in output.Recipients.ToList()) recipient.RemoveSource(output);
            }
            obj.RemovedFromDocument(this);
            ((GH_DocumentObject)obj).m_document = null;
            if (update) NewSolution(false);
            return true;
        }

        public void NewSolution(bool expireAllObjects)
        {
            var solved = new HashSet<IGH_DocumentObject>();
            foreach (var obj in m_objects.ToList()) Solve(obj, solved);
        }

        private static void Solve(IGH_DocumentObject obj, HashSet<IGH_DocumentObject> solved)
        {
            if (!(obj is GH_ActiveObject active) || !solved.Add(obj)) return;
            foreach (var input in active.Inputs)
                foreach (var source in input.Sources)
                    Solve(((GH_DocumentObject)source).TopLevelObject, solved);
            active.ComputeData();
        }

        /// <summary>The stand-in has no solution queue: the solution runs at once.</summary>
        public void ScheduleSolution(int delay) => NewSolution(false);

        /// <summary>Returns how many upgrade steps were taken.</summary>
        public int UpgradeObjects()
        {
            int steps = 0;
            foreach (var obj in m_objects.ToList())
            {
                var current = obj;
                IGH_UpgradeObject upgrader;
                while (current != null && (upgrader = Instances.ComponentServer.FindUpgrader(current.ComponentGuid)) != null)
                {
                    current = upgrader.Upgrade(current, this);
                    if (current != null) steps++;
                }
            }
            return steps;
        }
    }
}
