// Stand-in for the Unity engine: the namespace UnityEngine.Networking, which a game file imports and
// uses nothing from; a namespace exists only with a type in it.
namespace UnityEngine.Networking
{
    internal static class NetworkingNamespace { }
}
