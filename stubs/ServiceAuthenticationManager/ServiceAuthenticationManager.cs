// Stands in for System.ServiceModel.ServiceAuthenticationManager of the .NET Framework (4.5 and
// later), which Mono's System.ServiceModel does not have: a class deriving from the framework type
// fails to load there. Compiled into the project of the authentication manager that derives from
// it, so that class loads on both runtimes; the publishing plug-in calls Authenticate itself.
namespace System.ServiceModel
{
    using System.Collections.ObjectModel;
    using System.IdentityModel.Policy;
    using System.ServiceModel.Channels;

    /// <summary>
    /// Authenticates an incoming message before it is dispatched.
    /// </summary>
    public class ServiceAuthenticationManager
    {
        /// <summary>
        /// Accepts the message as it is; subclasses add what they find in it to its properties.
        /// </summary>
        public virtual ReadOnlyCollection<IAuthorizationPolicy> Authenticate(ReadOnlyCollection<IAuthorizationPolicy> authPolicy, Uri listenUri, ref Message message)
        {
            return authPolicy;
        }
    }
}
