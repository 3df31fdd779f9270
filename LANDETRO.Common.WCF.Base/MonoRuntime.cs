namespace LANDETRO.Common.WCF.Base
{
    using System;

    /// <summary>
    /// Whether the process runs on Mono, whose WCF differs in a few places this library works around.
    /// </summary>
    internal static class MonoRuntime
    {
        public static readonly bool IsRunning = Type.GetType("Mono.Runtime") != null;
    }
}
