internal sealed class AntiHack
{
    /// <summary>
    /// FNV-1a hash of the characters of a text, 0 for null
    /// </summary>
    internal static uint FnvHash(string aText)
    {
        // Null gives 0.
        uint hash = 0;
        if (aText != null)
        {
            hash = 2166136261u;
            for (int i = 0; i < aText.Length; i++)
            {
                // Each UTF-16 char is XORed in whole, not byte by byte. The product wraps modulo
                // 2^32.
                hash = (aText[i] ^ hash) * 16777619u;
            }
        }
        return hash;
    }

}
