// Stand-in for SmartLocalization's ChangeLanguageEventHandler (headless stand-in): the type of
// LanguageManager.OnChangeLanguage.
namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);
}
