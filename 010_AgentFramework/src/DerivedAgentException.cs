/*
 * Stores an enum code T as the base int, then reads and prints it back as T.
 */
namespace AgentFramework
{
    public class DerivedAgentException<T> : AgentException
        where T : struct
    {
        public T ErrorCode
        {
            get
            {
                // Unboxing to T works only for int-based enums; other structs throw
                // InvalidCastException.
                return (T)(object)this.errorCode;
            }
        }

        public DerivedAgentException(T errorCode, int hresult)
            : base((int)(object)errorCode, hresult)
        {
            // nop
        }

        public override string Message
        {
            get
            {
                return string.Format("{0}: {1}", (T)(object)this.errorCode, this.SystemErrorMessage);
            }
        }
    }
}
