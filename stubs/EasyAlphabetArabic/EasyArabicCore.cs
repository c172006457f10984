// Plain stand-in for Easy Alphabet Arabic: the reshaper that turns Arabic letters into their
// joined presentation forms for display. Glyph shaping is a rendering matter and nothing is drawn
// here, so the text comes back as it was given.
namespace EasyAlphabetArabic
{
    public static class EasyArabicCore
    {
        public static string CorrectString(string text, int mode)
        {
            return text;
        }
    }
}
