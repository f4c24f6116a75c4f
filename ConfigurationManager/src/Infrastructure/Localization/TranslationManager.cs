using CommonLib;

namespace ConfigurationManager.Infrastructure.Localization
{
    /// <summary>
    /// Gives the screens' texts by key in the current language, through CommonLib's Language.
    /// </summary>
    public class TranslationManager
    {
        private static readonly TranslationManager m_Instance = new TranslationManager();

        public static TranslationManager Instance
        {
            get { return m_Instance; }
        }

        public TranslationProvider TranslationProvider { get; } = new TranslationProvider();

        public LANGUAGE_TYPE CurrentLanguage
        {
            get { return Language.GetInstance().CurrentLanguage; }
            set { Language.GetInstance().SetLanguage(value); }
        }

        public object Translate(string strKey)
        {
            return TranslationProvider.Translate(strKey);
        }
    }

    /// <summary>
    /// Looks a key up in the string table.
    /// </summary>
    public class TranslationProvider
    {
        public object Translate(string strKey)
        {
            return Language.GetInstance().GetText(strKey);
        }
    }
}
