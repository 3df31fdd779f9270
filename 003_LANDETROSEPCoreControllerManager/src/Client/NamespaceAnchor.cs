// The controller manager's client namespace, imported by the service without taking anything from it.

namespace LANDETRO.SEP.Core.ControllerManager.Client
{
    internal static class NamespaceAnchor { }
}
