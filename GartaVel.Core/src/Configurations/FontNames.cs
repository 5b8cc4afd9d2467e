/*
 * Holds Arial font face names in public static fields that are neither const nor readonly, so any
 * code can reassign them and later readers see the change.
 */
namespace GartaVel.Core.Configurations
{
    public class FontNames
    {
        public FontNames() { }

        public static string FontArialBlack = "Arial-Black";

        public static string FontArialBold = "Arial-BoldMT";

        public static string FontArialItalic = "Arial-ItalicMT";

        public static string FontArialBoldItalic = "Arial-BoldItalicMT";

        public static string FontArialREgular = "ArialMT";
    }
}
