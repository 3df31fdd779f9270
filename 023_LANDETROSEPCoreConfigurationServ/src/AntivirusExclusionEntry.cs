/*
 * Holds one antivirus exclusion, a path plus a comment. Each setter raises EntityChanged only when
 * the value really changes, and every new entry gets a fresh random Guid.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base
{
	public class AntivirusExclusionEntry : Entity, IEquatable<AntivirusExclusionEntry>
	{
		[DataMember]
		private string path;
		[DataMember]
		private string comment;		
		public AntivirusExclusionEntry()
		{
			this.Guid = System.Guid.NewGuid().ToString();
		}

		public string Path
		{
			get
			{
				return path;
			}

			set
			{
				if (path != value)
				{
					EntityChanged = true;
				}
				path = value;
			}
		}

		public string Comment
		{
			get
			{
				return comment;
			}

			set
			{
				if (comment != value)
				{
					EntityChanged = true;
				}
				comment = value;
			}
		}

		/// <summary>
		/// Matches on Path and Comment, both ignoring case, and two null comments count as equal. A
		/// null or empty Path on either side gives false, even when an entry is compared with
		/// itself.
		/// </summary>
		public bool Equals(AntivirusExclusionEntry other)
		{
			if (other == null || string.IsNullOrEmpty(Path) || string.IsNullOrEmpty(other.Path))
			{
				return false;
			}
			return Path.Equals(other.Path, StringComparison.InvariantCultureIgnoreCase) && string.Equals(Comment, other.Comment, StringComparison.InvariantCultureIgnoreCase);
		}
	}
}
