// Namespaces that the agent-side and proxy parts import but take nothing from here.

namespace VizualAgent
{
    internal static class NamespaceAnchor { }
}

namespace CalnevoAgentComm
{
    internal static class NamespaceAnchor { }
}

namespace AgentCommProxy
{
    internal static class NamespaceAnchor { }
}

namespace AgentCommProxyService
{
    internal static class NamespaceAnchor { }
}

namespace EndPointSecurityComm
{
    internal static class NamespaceAnchor { }
}

namespace LANDETRO.SEP.Core.Comm.AntivirusComm
{
    internal static class NamespaceAnchor { }
}

namespace LANDETRO.SEP.Core.Comm.EndPointSecurityComm
{
    internal static class NamespaceAnchor { }
}

namespace LANDETRO.SEP.Core.Comm.VizualAgentComm
{
    internal static class NamespaceAnchor { }
}
