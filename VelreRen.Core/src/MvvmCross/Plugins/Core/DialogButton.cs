namespace MvvmCross.Plugins.Core
{
    /// <summary>
    /// The buttons of an app dialog, in the order they are passed.
    /// </summary>
    public enum DialogButton
    {
        DialogButton1,
        DialogButton2
    }
}
