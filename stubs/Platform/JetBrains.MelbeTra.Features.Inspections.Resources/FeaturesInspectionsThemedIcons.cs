// Stand-in for the product's icons of the inspections' features, each a class named after its icon.
namespace JetBrains.MelbeTra.Features.Inspections.Resources
{
  public static class FeaturesInspectionsThemedIcons
  {
    public sealed class AnonymousBookmarkNew
    {
    }

    public sealed class Invocation
    {
      public static JetBrains.UI.Icons.IconId Id { get; } = new JetBrains.UI.Icons.IconId(nameof(Invocation));
    }
  }
}
