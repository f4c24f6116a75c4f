namespace CommonLib
{
    /// <summary>
    /// The text of the product's strings by key. No string table ships, so a key is its own text.
    /// </summary>
    public class Language
    {
        static readonly Language m_Instance = new Language();

        public static Language GetInstance()
        {
            return m_Instance;
        }

        public string GetText(string strKey)
        {
            return strKey;
        }
    }
}
