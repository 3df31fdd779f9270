/*
 * Maps the endpoint control message names to MessageType values. Being const, each one can serve
 * as a case label in a switch over MessageType.
 */
namespace LANDETRO.SEP.Core.ControllerManager.Base
{
	/// <summary>
	/// The endpoint control messages by the names of the endpoint control interface, each one
	/// <see cref="MessageType"/> value.
	/// </summary>
	public static class EDR_ServerToMlNetInterface
	{
		public const MessageType SDL_MSG_EDR_DEVICE_ADDED = MessageType.DeviceInserted;
		public const MessageType SDL_MSG_EDR_DEVICE_REMOVED = MessageType.DeviceRemoved;
		public const MessageType SDL_MSG_EDR_NEW_DEVICE_CONTROL = MessageType.NewDeviceControl;
		public const MessageType SDL_MSG_EDR_NEW_DEVICE_BLOCK = MessageType.NewDeviceBlocked;
		public const MessageType SDL_MSG_EDR_DEVICE_TRANSFERED = MessageType.DeviceTransferred;
		/// <summary>
		/// The two file access names differ: this one maps to FileExecutionDenied, while
		/// SDL_MSG_EDR_FILE_ACCESS_NOT_ALLOWED below maps to FileAccessDenied.
		/// </summary>
		public const MessageType SDL_MSG_EDR_FILE_ACCESS_NOT_ALLOWED_MESSAGE = MessageType.FileExecutionDenied;
		/// <summary>
		/// The read-only media name maps to ReadOnlyDenied, and the plain media name below maps to
		/// FullAccessDenied.
		/// </summary>
		public const MessageType SDL_MSG_EDR_MEDIA_ACCESS_NOT_ALLOWED_READONLY = MessageType.ReadOnlyDenied;
		public const MessageType SD_MSG_EDR_FILE_INJECT_ALLOWED = MessageType.FileInjectionAllowed;
		public const MessageType SDL_MSG_EDR_FILE_INJECTION_NOT_ALLOWED = MessageType.FileInjectionDenied;
		public const MessageType SDL_MSG_EDR_MEDIA_ACCESS_NOT_ALLOWED = MessageType.FullAccessDenied;
		public const MessageType SD_MSG_EDR_FILE_READ_ALLOW = MessageType.ReadOnlyAllowed;
		public const MessageType SDL_MSG_EDR_FILE_ACCESS_NOT_ALLOWED = MessageType.FileAccessDenied;
	}
}
