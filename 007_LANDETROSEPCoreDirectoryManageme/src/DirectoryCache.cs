using LANDETRO.SEP.Core.DirectoryManagement.Base;
using LANDETRO.SEP.Core.DirectoryManagement.Base.Data;
using System.DirectoryServices;
using System.ServiceModel;
using LANDETRO.SEP.WCF.Client;

namespace LANDETRO.SEP.Core.DirectoryManagement
{
	/// <summary>
	/// Used to cache AD records for faster lookup
	/// </summary>
	public class DirectoryCache
	{
		private DirectoryManagement management;
	}
}
