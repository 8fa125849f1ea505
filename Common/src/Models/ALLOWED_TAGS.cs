/*
 * Whitelist of HTML element names, checked case-insensitively.
 */
using System.Linq;

namespace Common.Models
{
    public static class ALLOWED_TAGS
    {
        private static string[] _allowedTags = new string[]
        {
            "BODY", "A", "BLOCKQUOTE", "TBODY", "DIV", "SPAN", "H1", "H2", "H3", "H4", "H5", "H6", "ADDRESS", "EM",
            "STRONG", "DFN", "CODE", "SAMP", "KBD", "VAR", "CITE", "Q", "SUB", "SUP", "P", "PRE", "INS", "DEL", "LI",
            "DT", "DD", "CAPTION", "TH", "TD", "TT", "I", "B", "BIG", "SMALL", "FIELDSET", "LEGEND", "NOBR", "FONT"
        };

        /// <summary>
        /// Upper-cases the input before the lookup, so "span" matches SPAN; null or empty input
        /// returns false without a lookup.
        /// </summary>
        public static bool Contains(string s)
        {
            return !string.IsNullOrEmpty(s) && _allowedTags.Contains(s.ToUpper());
        }
    }
}
