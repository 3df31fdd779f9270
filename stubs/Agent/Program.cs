// Stands in for an agent with its concentrator on a managed computer: runs the stand-in until Enter or end of input.
using System;
using System.Configuration;
using System.IO;
using System.Threading;

namespace StandInAgent
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var settings = ConfigurationManager.AppSettings;
            string url = args.Length > 0 ? args[0] : settings["ServerUrl"];
            string agentName = string.IsNullOrEmpty(settings["AgentName"]) ? Environment.MachineName : settings["AgentName"];

            var agent = new AgentClient(url, new Guid(settings["ControllerId"]), agentName, settings["AgentId"],
                                        settings["User"], settings["Password"], settings["TenantKey"]);
            agent.Log = Console.WriteLine;
            agent.Operations.MissingPatchesFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settings["MissingPatchesFile"] ?? "");
            agent.Operations.InfectionsFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settings["InfectionsFolder"] ?? "");
            agent.Operations.DevicesFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settings["DevicesFolder"] ?? "");
            Directory.CreateDirectory(agent.Operations.InfectionsFolder);
            Directory.CreateDirectory(agent.Operations.DevicesFolder);
            if (!string.IsNullOrEmpty(settings["EnrollUser"]))
            {
                System.Threading.Tasks.Task.Run(() =>
                {
                    for (int i = 0; i < 60; i++)
                    {
                        try { agent.Operations.Enroll(settings["EnrollUser"], settings["EnrollPassword"]); return; }
                        catch (Exception) { Thread.Sleep(5000); }
                    }
                });
            }

            using (var cts = new CancellationTokenSource())
            {
                var run = agent.RunAsync(cts.Token);
                Console.WriteLine("Stand-in agent {0} ({1}) polling {2}; Enter stops it.", agentName, settings["AgentId"], url);
                if (Console.ReadLine() == null)
                {
                    // no console input (started in the background): run until killed
                    run.Wait();
                }
                cts.Cancel();
                try { run.Wait(); } catch (AggregateException) { }
            }
            return 0;
        }
    }
}
