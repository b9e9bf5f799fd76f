// Plain stand-in for the main dictionary's database (Engkoo.Ehc.Core.SqlCeBase), which is not
// here: it finds no definition for any headword.
namespace Engkoo.Ehc.Core
{
    public class SqlCeBase
    {
        /// <summary>
        /// Gives "" (no definition), id 0 and no headword.
        /// </summary>
        public static string GetPureDefiByHeadword(string headword, out int id, out string headword2)
        {
            id = 0;
            headword2 = string.Empty;
            return string.Empty;
        }
    }
}
