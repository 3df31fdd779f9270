/*
 * A notification recipient whose identity is its Data string compared ignoring case, not its Guid.
 * Both Equals overrides route to the typed Equals, and GetHashCode hashes Data the same way, so
 * lookups in hashed collections agree with equality.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Policies
{
	[DataContract]
	public class Recipient : Entity, IEquatable<Recipient>
	{
		public Recipient()
		{
			Guid = System.Guid.NewGuid().ToString();
		}

		public Recipient(string data)
			: this()
		{
			Data = data;
			// With null data the Data setter sees no difference and leaves the flag alone, so this
			// call ensures a recipient built from a string is always marked changed; the
			// parameterless constructor does not mark it.
			InitializeEntityChanged();
		}

		[DataMember]
		private string data;
		public string Data
		{
			get { return data; }
			set
			{
				if (data != value)
					EntityChanged = true;
				data = value;
			}
		}

		private void InitializeEntityChanged()
		{
			EntityChanged = true;
		}

		#region IEquatable<Recipient> Members

		/// <summary>
		/// Compares Data ignoring case. A recipient with null or empty Data equals only itself.
		/// </summary>
		public bool Equals(Recipient other)
		{
			if ((other != null))
			{
				if (ReferenceEquals(this, other))
					return true;
				if (String.IsNullOrEmpty(Data))
					return false;

				return Data.Equals(other.Data, StringComparison.InvariantCultureIgnoreCase);
			}
			else
				return false;
		}

		#endregion

		#region IEquatable<Entity> overrides

		public override bool Equals(Entity other)
		{
			return this.Equals(other as Recipient);
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj as Recipient);
		}

		public override int GetHashCode()
		{
			// Returning 0 for null or empty Data keeps the hash consistent with Equals, which
			// never matches such a recipient to another instance.
			if (String.IsNullOrEmpty(Data))
				return 0;

			return StringComparer.InvariantCultureIgnoreCase.GetHashCode(Data);
		}
		#endregion
	}
}
