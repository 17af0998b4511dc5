namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  public partial class BuilderFolderNodeValue
  {
    /// <summary>Tells the folder's tree node, while the folder lives, that its icon changed.</summary>
    private void OnIconChanged()
    {
      myOnIconChanged?.Invoke();
    }
  }
}
