// Stand-in for the UnityEngine.UI.Extensions library: the scripts import the namespace but use none of its types.
namespace UnityEngine.UI.Extensions
{
    // A namespace needs a type to exist in the assembly's metadata.
    internal static class Placeholder { }
}
