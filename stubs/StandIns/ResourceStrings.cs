// Stand-in for the shipped build's hidden string store. The real strings were carried in hidden
// form and are not here; this stand-in decodes nothing and returns the number it is given as text
// (1122 gives "1122"). Code that rests on those strings (file patterns, folder names, request
// separators, compared codes) therefore does not act as in the shipped build: see README.md.
namespace ResourceStrings
{
    public static class ResourceStrings
    {
        public static string TBvpeCfHS(int number)
        {
            return number.ToString();
        }
    }
}
