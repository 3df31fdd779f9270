using System.Runtime.CompilerServices;

// The user searcher fills the UserInfo values it finds, whose setters are internal.
[assembly: InternalsVisibleTo("UserSearcher")]
