// Stand-in for the product's icons of the refactorings (marks of icons: the images are the host's).
namespace JetBrains.MelbeTra.Refactorings.Resources
{
  public static class RefactoringsThemedIcons
  {
    public sealed class RefactorThis
    {
      public static JetBrains.UI.Icons.IconId Id { get; } = new JetBrains.UI.Icons.IconId(nameof(RefactorThis));
    }
  }
}
