using System.ServiceModel;
using LANDETRO.SEP.Base;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.WCF.Base.Elements;

namespace LANDETRO.SEP.Core.Authentication.Base
{
    /// <summary>
    /// Authentication service interface
    /// </summary>
    [ServiceContract]
    [ServiceKnownType(typeof(SEPFormsIdentity))]
    [ServiceKnownType(typeof(FormsIdentity))]
    [ServiceKnownType(typeof(LANDETROWindowsIdentity))]
    [ServiceKnownType(typeof(LANDETROPrincipal))]
    public interface IAuthentication
    {
        /// <summary>
        /// Authenticates the current user.
        /// </summary>
        /// <returns>a SEPPrincipal for the authenticated user</returns>
        [OperationContract]
        [FaultContract(typeof(LANDETROCommonWCFException))]
        [FaultContract(typeof(SEPCoreAuthenticationException))]
        [FaultContract(typeof(SEPWCFException))]
        [ServiceKnownType(typeof(SEPFormsIdentity))]
        SEPPrincipal Authenticate();

        /// <summary>
        /// Resets the password.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="oldPassword">The old password.</param>
        /// <param name="newPassword">The new password.</param>
        [OperationContract]
        [FaultContract(typeof(LANDETROCommonWCFException))]
        [FaultContract(typeof(SEPWCFException))]
        [FaultContract(typeof(SEPCoreAuthenticationException))]
        void ResetPassword(string username, string oldPassword, string newPassword);
    }
}
