// Stand-in for the Grasshopper SDK: the component server that loads a plug-in assembly as Grasshopper
// does (its GH_AssemblyInfo, then its GH_AssemblyPriority, then every document object and upgrader in
// it, known by Guid), keeps the tab's icons and names, and creates objects from their Guid.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Grasshopper.Kernel;

namespace Grasshopper
{
    public static class Instances
    {
        public static GH_ComponentServer ComponentServer { get; } = new GH_ComponentServer();
    }
}

namespace Grasshopper.Kernel
{
    public enum GH_LoadingInstruction { Proceed, Abort }

    public abstract class GH_AssemblyInfo
    {
        public virtual string Name => null;
        public virtual Bitmap Icon => null;
        public virtual string Description => null;
        public virtual Guid Id => Guid.Empty;
        public virtual string AuthorName => null;
        public virtual string AuthorContact => null;
        public virtual string AssemblyVersion => null;
    }

    public abstract class GH_AssemblyPriority
    {
        public abstract GH_LoadingInstruction PriorityLoad();
    }

    /// <summary>
    /// Grasshopper's interface also has UpgradeTo, the Guid of the object an upgrade produces. This
    /// stub leaves it out, so FindUpgrader goes by UpgradeFrom and Version only.
    /// </summary>
    public interface IGH_UpgradeObject
    {
        DateTime Version { get; }
        Guid UpgradeFrom { get; }
        IGH_DocumentObject Upgrade(IGH_DocumentObject target, GH_Document document);
    }

    public class GH_ComponentServer
    {
        private readonly Dictionary<string, Bitmap> m_categoryIcons = new Dictionary<string, Bitmap>();
        private readonly Dictionary<string, char> m_categorySymbols = new Dictionary<string, char>();
        private readonly Dictionary<string, string> m_categoryShortNames = new Dictionary<string, string>();
        private readonly Dictionary<Guid, IGH_DocumentObject> m_proxies = new Dictionary<Guid, IGH_DocumentObject>();
        private readonly List<IGH_UpgradeObject> m_upgraders = new List<IGH_UpgradeObject>();

        /// <summary>Returns the assembly's info, or null when it has none or its priority loader aborts.</summary>
        public GH_AssemblyInfo LoadAssembly(Assembly assembly)
        {
            var types = assembly.GetExportedTypes()
                .Where(t => !t.IsAbstract && !t.ContainsGenericParameters && t.GetConstructor(Type.EmptyTypes) != null)
                .ToList();
            var info = types.Where(typeof(GH_AssemblyInfo).IsAssignableFrom)
                .Select(t => (GH_AssemblyInfo)Activator.CreateInstance(t)).FirstOrDefault();
            if (info == null) return null;
            foreach (var type in types.Where(typeof(GH_AssemblyPriority).IsAssignableFrom))
                if (((GH_AssemblyPriority)Activator.CreateInstance(type)).PriorityLoad() != GH_LoadingInstruction.Proceed)
                    return null;
            foreach (var type in types)
            {
                if (typeof(IGH_DocumentObject).IsAssignableFrom(type))
                {
                    var proxy = (IGH_DocumentObject)Activator.CreateInstance(type);
                    m_proxies[proxy.ComponentGuid] = proxy;
                }
                else if (typeof(IGH_UpgradeObject).IsAssignableFrom(type))
                    m_upgraders.Add((IGH_UpgradeObject)Activator.CreateInstance(type));
            }
            return info;
        }

        /// <summary>One object of each kind that is loaded, as the tabs list them.</summary>
        public IEnumerable<IGH_DocumentObject> ObjectProxies => m_proxies.Values;

        public IGH_DocumentObject EmitObject(Guid id) =>
            m_proxies.TryGetValue(id, out var proxy) ? (IGH_DocumentObject)Activator.CreateInstance(proxy.GetType()) : null;

        /// <summary>The newest upgrader that takes objects of this Guid, or null.</summary>
        public IGH_UpgradeObject FindUpgrader(Guid from) =>
            m_upgraders.Where(u => u.UpgradeFrom == from).OrderByDescending(u => u.Version).FirstOrDefault();

        public void AddCategoryIcon(string category, Bitmap icon) => m_categoryIcons[category] = icon;
        public void AddCategorySymbolName(string category, char symbol) => m_categorySymbols[category] = symbol;
        public void AddCategoryShortName(string category, string shortName) => m_categoryShortNames[category] = shortName;

        public Bitmap GetCategoryIcon(string category) => m_categoryIcons.TryGetValue(category, out var icon) ? icon : null;
        public char GetCategorySymbolName(string category) => m_categorySymbols.TryGetValue(category, out var symbol) ? symbol : '\0';
        public string GetCategoryShortName(string category) => m_categoryShortNames.TryGetValue(category, out var name) ? name : category;
    }
}
