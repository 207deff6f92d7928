/*
 * Holds the text that marks a version that could not be read.
 */
namespace sheep.src.Control
{
    public static class SheepConstants
    {
        public static string UNKNOWN_VERSION = "Unknown version";
    }
}
