// Stand-in for the types of the native plugin's namespace Valtanix.Native that the game uses
// (game state, purchase arguments): not the vendor's code, written from the callers in src/.
namespace Valtanix.Native
{
    /// <summary>The game state told to the plugin (it decides from it when ads may show).</summary>
    public enum PMGameState { Lobby, Popup }

    /// <summary>What the store hands on with a successful purchase (the game reads nothing from it).</summary>
    public interface IPurchaseArgs
    {
    }
}
