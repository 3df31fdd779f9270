using System.Runtime.CompilerServices;

// The tests drive the wizard's page flow (WizardStatics) as its pages do.
[assembly: InternalsVisibleTo("DesktopTools.Tests")]
