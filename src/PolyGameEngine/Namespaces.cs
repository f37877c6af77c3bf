// Namespaces the game's pieces import without using anything of them.
namespace PolyGameEngine.GamePieces.Abilities
{
    internal static class AbilitiesNamespace
    {
    }
}

namespace PolyGameEngine.GamePieces.Interfaces
{
    internal static class InterfacesNamespace
    {
    }
}

namespace PolyGameEngine.Levels
{
    internal static class LevelsNamespace
    {
    }
}

namespace PolyGameEngine.Toolbox
{
    internal static class ToolboxNamespace
    {
    }
}
