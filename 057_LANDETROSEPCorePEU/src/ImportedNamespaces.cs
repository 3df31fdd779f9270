// Namespaces that files of this assembly import but from which they use no type; declared here
// so that their using directives resolve.
namespace ML.Svc.Framework { }
namespace LANDETRO.Common.WCF { }
namespace LANDETRO.SEP.Base.Commands { }
namespace LANDETRO.SEP.Base.Response { }
namespace LANDETRO.SEP.Core.Base.Reporting.ThreatManagement { }
namespace LANDETRO.SEP.Core.ControllerManager.API { }
namespace LANDETRO.SEP.Core.ControllerManager.Base.JobQueue { }
namespace LANDETRO.SEP.Core.ControllerManager.Helper { }
namespace LANDETRO.SEP.Core.PEU.API.JobQueue { }
namespace LANDETRO.SEP.Core.PEU.Base.Scan { }
namespace LANDETRO.SEP.Core.PEU.Controllers { }
namespace LANDETRO.SEP.Core.PEU.Facade.Dbctrl { }
namespace LANDETRO.SEP.Core.PEU.JobQueue.Interfaces { }
namespace LANDETRO.SEP.Core.Tenants.Base { }
namespace TaskService.Base { }
namespace UpdaterAPIManaged { }
namespace LANDETRO.SEP.Core.PEU.Base.Settings { }
