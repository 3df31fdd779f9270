using System.Reflection;

// The version the listener's type name in the programs' configuration files asks for.
[assembly: AssemblyVersion("2.0.0.0")]
