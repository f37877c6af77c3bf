// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices, which MonoGame lacks: the game imports the namespace and uses nothing of it.
namespace Microsoft.Xna.Framework.GamerServices
{
    internal static class GamerServicesNamespace
    {
    }
}
