namespace TroubleShooter.Core
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Xml.Serialization;
    using TroubleShooter.Core.CustomTasks;

    /// <summary>
    /// A task whose work is done by an <see cref="ICustomTask"/>: the object given, or else the first
    /// ICustomTask class of the assembly named (a file in the application folder).
    /// </summary>
    public class CustomTask : TroubleshootingTask
    {
        [XmlAttribute]
        public string AssemblyName { get; set; }

        [XmlIgnore]
        public object AssemblyObject { get; set; }

        internal override void Run(ProductModel model, string targetPath, CancellationToken ct)
        {
            if (AssemblyObject == null)
            {
                Assembly assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AssemblyName));
                Type type = assembly.GetExportedTypes().First(t => typeof(ICustomTask).IsAssignableFrom(t) && !t.IsAbstract);
                AssemblyObject = Activator.CreateInstance(type);
            }
            ((ICustomTask)AssemblyObject).Execute(model, this, ct);
        }
    }
}
