/*
 * A language choice: a display name plus its code.
 */
namespace AppBussinessEntities.Model
{
    public class SupportedLanguage
    {
        public string displayName { get; set; }

        public string code { get; set; }
    }
}
