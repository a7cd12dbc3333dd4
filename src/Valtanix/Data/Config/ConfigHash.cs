/*
 * Holds a fixed 32-character hex string as the compile-time constant HashValue, which C# copies
 * into each caller.
 */
namespace Valtanix.Data.Config
{
    public static class ConfigHash
    {
        public const string HashValue = "aef5ef9536bc29502aae3f9a39cccc8b";
    }
}
