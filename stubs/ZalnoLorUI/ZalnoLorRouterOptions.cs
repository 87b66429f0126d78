// Stand-in for the ZalnoLor UI framework's router options, which cannot be had here.
using System.Collections.Generic;
using System.Reflection;

namespace ValdeRa.ZalnoLor.UI.Routing;

public class ZalnoLorRouterOptions
{
    /// <summary>Assemblies whose routable components the host's router discovers beside its own.</summary>
    public List<Assembly> AdditionalAssemblies { get; } = new();
}
