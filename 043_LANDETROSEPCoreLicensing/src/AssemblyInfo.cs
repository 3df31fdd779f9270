using System.Runtime.CompilerServices;

// The tests answer the service's server calls through GetAccountAPI.
[assembly: InternalsVisibleTo("Licensing.Tests")]
