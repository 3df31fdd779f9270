/*
 * Four subagent kinds, serialized by member name, that select the target of the subagent install,
 * uninstall and version operations.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ControllerManager.Base
{
	[DataContract]
	public enum Subagents
	{
		[EnumMember]
		Languard = 1,

		[EnumMember]
		Antivirus = 2,

		[EnumMember]
		EndPointControl =3,
		[EnumMember]
		AssetTracking = 4
				};
}
