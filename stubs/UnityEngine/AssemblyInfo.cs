// Stand-in for the Unity engine: the start (host) and the tests drive the engine's running parts.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Host")]
[assembly: InternalsVisibleTo("Tests")]
