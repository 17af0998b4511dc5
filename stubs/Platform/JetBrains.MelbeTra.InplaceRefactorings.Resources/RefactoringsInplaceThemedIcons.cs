// Stand-in for the product's icons of the in-place refactorings (marks of icons: the images are the host's).
namespace JetBrains.MelbeTra.InplaceRefactorings.Resources
{
  public static class RefactoringsInplaceThemedIcons
  {
    public sealed class AddedParameter
    {
      public static JetBrains.UI.Icons.IconId Id { get; } = new JetBrains.UI.Icons.IconId(nameof(AddedParameter));
    }

    public sealed class RemovedParameter
    {
      public static JetBrains.UI.Icons.IconId Id { get; } = new JetBrains.UI.Icons.IconId(nameof(RemovedParameter));
    }
  }
}
