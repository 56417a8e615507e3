/*
 * Checks account text: IsSpecialWord is true for null, for empty, or for any character outside
 * ASCII letters and digits, so accented or full-width letters also count.
 */
namespace GameDataReader
{
    public static class FuncClass
    {
        /// <summary>
        /// 空字串或含有英文字母與數字以外的字元
        /// </summary>
        public static bool IsSpecialWord(string word)
        {
            if (string.IsNullOrEmpty(word))
                return true;
            foreach (char c in word)
            {
                if (!((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9')))
                    return true;
            }
            return false;
        }
    }
}
