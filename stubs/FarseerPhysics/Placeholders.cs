// Stand-in for Farseer Physics 3.3 (not served by any registry): only what PolyMorph calls.
// Namespaces the game imports without using anything from them.
namespace FarseerPhysics.Common
{
    internal static class NamespaceAnchor { }
}

namespace FarseerPhysics.Collision
{
    internal static class NamespaceAnchor { }
}

namespace FarseerPhysics.SamplesFramework
{
    internal static class NamespaceAnchor { }
}
