/*
 * Holds a match as raw and formatted text plus an index and a length; the constructor sets all
 * four, and each can still be changed afterwards.
 */
namespace Common.Models
{
    public class ValidatedMatch
    {
        public ValidatedMatch(string rawValue, string formattedValue, int index, int length)
        {
            RawValue = rawValue;
            FormattedValue = formattedValue;
            Index = index;
            Length = length;
        }

        public string RawValue { get; set; }
        public string FormattedValue { get; set; }
        public int Index { get; set; }
        public int Length { get; set; }
    }
}
