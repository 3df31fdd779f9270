using System.Reflection;

// ReSharper disable InconsistentNaming
namespace LANDETRO.SEP.Core.Licensing
{
    [Obfuscation(Exclude = true)]
    internal enum HostType
    {
        Server,
        Workstation,
        Unknown
    }

    /// <summary>
    /// Zero-based values; None is 0, WholeChain is 1.
    /// </summary>
    internal enum RevocationCheckFlags
    {
        None,
        WholeChain
    }

    /// <summary>
    /// Verify must be paired with a later Close on the same data to release provider state.
    /// </summary>
    internal enum StateAction
    {
        /// <summary>
        /// Values start at 0, so an unset field means Ignore.
        /// </summary>
        Ignore,
        /// <summary>
        /// Makes the trust provider verify the specified action. 
        /// TRUST_E_XXX error codes of WinVerifyTrust define the trust provider's failure codes.       
        /// </summary>
        Verify,
        Close,
        AutoCache,
        AutoCacheFlush
    }

    /// <summary>
    /// Values are single bits and may be combined with bitwise OR.
    /// </summary>
    internal enum TrustProviderFlags
    {
        /// <summary>
        /// Use the default IE4 store as the root of the cert chain.
        /// </summary>
        UseIE4Trust = 0x00000001,

        /// <summary>
        /// Manually build the cert chain.
        /// </summary>
        NoIE4Chain = 0x00000002,

        /// <summary>
        /// Make a WT_INFO_STRUCT struct at pWVTData->psPfx, and returns the policy OID value, implementation dependent.
        /// </summary>
        NoPolicyUsage = 0x00000004,

        /// <summary>
        /// Disable revocation checking for the certificate chain, this is the default
        /// </summary>
        RevocationCheckNone = 0x00000010,

        /// <summary>
        /// Check the certificate revocation for only the end certificate, not the entire cert chain.
        /// </summary>
        RevocationCheckEndCert = 0x00000020,

        /// <summary>
        /// Check the certificate revocation for the entire cert chain.
        /// </summary>
        RevocationCheckChain = 0x00000040,

        /// <summary>
        /// Check the certificate revocation for the entire cert chain with exception of the root certificate.
        /// </summary>
        RecovationCheckChainExcludeRoot = 0x00000080,

        /// <summary>
        /// Make an SRP_POLICY at pWVTData->padwTrustStepErrors.
        /// </summary>
        Safer = 0x00000100,

        /// <summary>
        /// Verifies the hash of a Portable Executable (PE) image stored in either a catalog file or a file on disk. 
        /// If pWinTrustData->pFile is assigned already and pWinTrustData->pCatalog is not assigned, 
        /// WinVerifyTrust determines whether the hash passed in is present in the file and the signature is valid. 
        /// If pWinTrustData->pCatalog is assigned with the name of a valid catalog file, 
        /// the function determines whether pWinTrustData->pFile refers to a valid file in the catalog and has the correct signature.
        /// This option cannot be specified by WinVerifyTrustEx if the WTD_UICONTEXT_EXECUTE flag is specified in pWinTrustData->dwUIContext.
        /// <para>
        /// Also called WTD_HASH_ONLY_FLAG.
        /// </para>
        /// </summary>
        HashOnly = 0x00000200,

        /// <summary>
        /// A default OS-specific version check is used to determine whether a trust step is enabled. 
        /// This flag is required only on Windows XP. Other operating system versions do not need to use this flag. 
        /// By default on Microsoft-capable operating systems, the version is not checked.
        /// </summary>
        UseDefaultOSVerCheck = 0x00000400,

        /// <summary>
        /// Indicates that the use of lifetime signing is optional. 
        /// Lifetime signing support must be enabled for the end entity certificate. 
        /// The default is lifetime signing is required.
        /// </summary>
        LifetimeSigning = 0x00000800
    }


    /// <summary>
    /// Zero-based; Execute is 0 and Install is 1.
    /// </summary>
    internal enum UIContext
    {
        Execute,
        Install
    }

    /// <summary>
    /// Starts at 1, so 0 is not a defined member; NoUI is 2, NoBad 3, NoGood 4.
    /// </summary>
    internal enum UiChoice
    {
        All = 1,
        NoUI,
        NoBad,
        NoGood
    }

    /// <summary>
    /// Starts at 1; the selected member decides which union field the native side reads, so it must
    /// match the data supplied.
    /// </summary>
    internal enum UnionChoice
    {
        File = 1,
        Catalog,
        Blob,
        Signer,
        Cert
    }

    /// <summary>
    /// Memory must be freed with the routine matching the method used to allocate it.
    /// </summary>
    internal enum AllocMethod
    {
        HGlobal,
        CoTaskMem
    }
}
// ReSharper restore InconsistentNaming
