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
