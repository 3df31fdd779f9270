namespace DebugLogsTool
{
    using System;

    /// <summary>
    /// Entry point: App has no App.xaml, so nothing else runs it. The switches reach App.OnStartup
    /// through the command line.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            new App().Run();
        }
    }
}
