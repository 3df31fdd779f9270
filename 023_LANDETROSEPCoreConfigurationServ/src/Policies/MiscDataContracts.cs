using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ComponentModel.DataAnnotations;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Policies
{
	#region Exception List Classes
	
	/// <summary>
	/// An Exception Row defines a EPC device that will be allowed or denied 
	/// depending on the type of exception list (white or black) that holds it.
	/// </summary>
	[DataContract]
	public class DeviceExceptionRow : Entity
	{
		[DataMember]
		private string _exceptionID;
		[DataMember]
		private string _hardwareID;
		[DataMember]
		private string _vendorID;
		[DataMember]
		private string _productID;
		[DataMember]
		private DeviceCategory _category;
		[DataMember]
		private string _description;

		/// <summary>
		/// Creates a new instance of the ExceptionRow.
		/// </summary>
		public DeviceExceptionRow()
			: base()
		{
			// The exception ID and the entity Guid start as the same new value; changing
			// ExceptionID later does not update Guid.
			ExceptionID = System.Guid.NewGuid().ToString();
			Guid = ExceptionID;
		}

		/// <summary>
		/// Gets/sets the value of the exceptionID field.
		/// </summary>
		public string ExceptionID
		{
			get
			{
				return _exceptionID;
			}
			set
			{
				if (_exceptionID != value)
				{
                    EntityChanged = true;
				}
				_exceptionID = value;
			}
		}

		/// <summary>
		/// Gets/sets the value of the hardwareID field.
		/// </summary>
		public string HardwareID
		{
			get
			{
				return _hardwareID;
			}
			set
			{
				if (_hardwareID != value)
				{
					EntityChanged = true;
				}
				_hardwareID = value;
			}
		}

		/// <summary>
		/// Gets/sets the value of the vendorID field.
		/// </summary>
		public string VendorID
		{
			get
			{
				return _vendorID;
			}
			set
			{
				if (_vendorID != value)
				{
					EntityChanged = true;
				}
				_vendorID = value;
			}
		}

		/// <summary>
		/// Gets/sets the value of the productID field.
		/// </summary>
		public string ProductID
		{
			get
			{
				return _productID;
			}
			set
			{
				if (_productID != value)
				{
					EntityChanged = true;
				}
				_productID = value;
			}
		}

		/// <summary>
		/// Gets/sets the value of the category field.
		/// </summary>
		public DeviceCategory Category
		{
			get
			{
				return _category;
			}
			set
			{
				if (_category != value)
				{
					EntityChanged = true;
				}
				_category = value;
			}
		}

		/// <summary>
		/// Custom description of the entry for UI and report purposes.
		/// </summary>
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				if (_description != value)
				{
					EntityChanged = true;
				}
				_description = value;
			}
		}

	}
	
	#endregion
	
	#region User Classes

    /// <summary>
    /// A user or group entry identified by SID; IsGroup tells the two apart.
    /// </summary>
    [DataContract]
	public class UserRow : Entity
	{
		#region Internal Members

		[DataMember]
		private string _sid;
		[DataMember]
		private string _userName;
		[DataMember]
		private string _name;
		[DataMember]
		private bool _isGroup;
		[DataMember]
		private string _description;

		#endregion

		#region Constructors
		
		/// <summary>
		/// Creates a new instance of the UserRow
		/// </summary>
		public UserRow()
			: base()
		{
			// Each row gets its own Guid at construction; deserialization overwrites it with the
			// sent value.
			Guid = System.Guid.NewGuid().ToString();
		}
		

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets/sets the value of the SID field.
		/// </summary>
		public string SID
		{
			get
			{
				return _sid;
			}
			set
			{
				if (value != _sid)
				{
					EntityChanged = true;
				}
				_sid = value;
			}
		}

		/// <summary>
		/// Gets/sets the value of the UserName field.
		/// </summary>
		public string UserName
		{
			get
			{
				return _userName;
			}
			set
			{
				if (value != _userName)
				{
					EntityChanged = true;
				}
				_userName = value;
			}
		}

		/// <summary>
		/// Gets/sets the value of the Name field.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (value != _name)
				{
					EntityChanged = true;
				}
				_name = value;
			}
		}

		/// <summary>
		/// Gets/sets the value of the IsGroup field.
		/// </summary>
		public bool IsGroup
		{
			get
			{
				return _isGroup;
			}
			set
			{
				if (value != _isGroup)
				{
					EntityChanged = true;
				}
				_isGroup = value;
			}
		}

		/// <summary>
		/// Gets/sets the value of the Description field.
		/// </summary>
		public string UserDescription
		{
			// Named UserDescription but stored in the _description data member, so the wire name
			// differs from the property name.
			get
			{
				return _description;
			}
			set
			{
				if (value != _description)
				{
					EntityChanged = true;
				}
				_description = value;
			}
		}

		#endregion
	} 
    #endregion

	#region File Type Classes

	/// <summary>
	/// A file type representation, containing a extension name and a description
	/// </summary>
	[DataContract]
	public class FileType : Entity
	{
		#region Internal Members

		[DataMember]
		private string _extension;
		[DataMember]
		private string _description;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new instance of the FileType
		/// </summary>
		public FileType()
			: base()
		{
            // Gets a fresh Guid so every file type is a separate entity until a stored value
            // replaces it.
            Guid = System.Guid.NewGuid().ToString();
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets/sets the value of the Extension field.
		/// </summary>
		public string Extension
		{
			get
			{
				return _extension;
			}
			set
			{
				if (value != _extension)
				{
					EntityChanged = true;
				}
				_extension = value;
			}
		}

		/// <summary>
		/// Gets/sets the value of the Description field.
		/// </summary>
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				if (value != _description)
				{
					EntityChanged = true;
				}
				_description = value;
			}
		}

		#endregion
	}
	#endregion

}
