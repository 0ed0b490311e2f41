namespace AppHelper
{
    public enum CurrentAppLanguage
    {
        English,
        Arabic
    }

    public enum Platform
    {
        Android,
        IOS
    }

    public enum MyCareersType
    {
        Submission,
        MyJobCart,
        Referral
    }

    public enum AdvancePickerSelectionType
    {
        Single,
        Multiple
    }

    public enum AdvancePickerTemplateType
    {
    }

    /// <summary>
    /// The SharePoint category levels, compared with the list's numeric level.
    /// </summary>
    public static class CategoryLevel
    {
        public const double Level2 = 2;
    }
}
