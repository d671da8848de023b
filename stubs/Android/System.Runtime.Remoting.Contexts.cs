// Stand-in for Mono's System.Runtime.Remoting.Contexts namespace (only the type name the app declares a field of).
namespace System.Runtime.Remoting.Contexts
{
    /// <summary>
    /// This stub has no members, while Mono's Context has members.
    /// </summary>
    public class Context { }
}
