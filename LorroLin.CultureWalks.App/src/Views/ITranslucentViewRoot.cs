namespace LorroLin.CultureWalks.App.Views
{
    /// <summary>
    /// Marks the view group that translucent views inside it blur as their background.
    /// </summary>
    internal interface ITranslucentViewRoot
    {
    }
}
