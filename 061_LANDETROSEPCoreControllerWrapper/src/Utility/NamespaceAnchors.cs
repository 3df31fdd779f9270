// Namespaces the controllers import without taking anything from them.

namespace LANDETRO.SEP.Core.ControllerWrapper.Utility
{
    internal static class NamespaceAnchor { }
}

namespace LANDETRO.SEP.Core.ControllerWrapper.Infrastructure
{
    internal static class NamespaceAnchor { }
}

namespace LANDETRO.SEP.Core.ControllerWrapper.Models
{
    internal static class NamespaceAnchor { }
}
