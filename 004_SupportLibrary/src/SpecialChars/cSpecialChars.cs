using System;

namespace SupportLibrary.SpecialChars
{
    /// <summary>
    /// Class helps handle special characters. Some characters should be converted to UTF-8 format.
    /// </summary>
    public static class cSpecialChars
    {
        // μ = unicode 181.
        public static string micro = Convert.ToString(Convert.ToChar(181));
    }
}
