// Stands in for the usage parameter list of the maker's accounts and licensing web-service client.
namespace Unicorn.AccountsApi.Client.Helpers
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Usage counts by parameter name.
    /// </summary>
    public class ParameterCollection : Dictionary<string, string>
    {
        public ParameterCollection()
            : base(StringComparer.Ordinal)
        {
        }
    }
}
