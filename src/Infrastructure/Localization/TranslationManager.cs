using System.Globalization;
using System.Resources;
using CommonLib;

namespace ConfigurationManager.Infrastructure.Localization
{
    public interface ITranslationProvider
    {
        object Translate(string key);
        object TranslateErrCode(string errCode);
    }

    public class TranslationManager
    {
        private static readonly TranslationManager instance = new TranslationManager();

        private TranslationManager()
        {
            TranslationProvider = new SSMTranslationProvider();
        }

        public static TranslationManager Instance
        {
            get { return instance; }
        }

        public ITranslationProvider TranslationProvider { get; set; }

        public LANGUAGE_TYPE CurrentLanguage { get; set; }

        public string Translate(string key)
        {
            return TranslationProvider.Translate(key).ToString();
        }
    }

    // The texts come from Strings.resx beside this file (English only), then from CommonLib's Language, which gives back a key it lacks.
    public class SSMTranslationProvider : ITranslationProvider
    {
        private static readonly ResourceManager resources = new ResourceManager("ConfigurationManager.Infrastructure.Localization.Strings", typeof(SSMTranslationProvider).Assembly);

        public object Translate(string key)
        {
            return resources.GetString(key, CultureInfo.InvariantCulture) ?? Language.GetInstance().GetText(key);
        }

        public object TranslateErrCode(string errCode)
        {
            return resources.GetString("IDS_CMS_ERR_" + errCode, CultureInfo.InvariantCulture) ?? "Error code " + errCode;
        }
    }
}
