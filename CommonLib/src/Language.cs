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

        /// <summary>
        /// The language the strings are asked in; with no string table every language gives the key.
        /// </summary>
        public LANGUAGE_TYPE CurrentLanguage { get; private set; }

        public void SetLanguage(LANGUAGE_TYPE nLanguage)
        {
            CurrentLanguage = nLanguage;
        }
    }
}
