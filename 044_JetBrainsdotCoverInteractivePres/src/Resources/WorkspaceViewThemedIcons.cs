using JetBrains.UI.Icons;

namespace JetBrains.dotCover.Interactive.Presentation.Resources
{
  /// <summary>
  /// The icons of the workspace view's tool bar: the namespaces' flattening, and the filter settings (highlighted while
  /// filters hide nodes of the coverage tree).
  /// </summary>
  public sealed class WorkspaceViewThemedIcons
  {
    public sealed class FlattenNamespaces
    {
      public static IconId Id { get; } = new IconId(nameof(FlattenNamespaces));
    }

    public sealed class FilterSettings
    {
      public static IconId Id { get; } = new IconId(nameof(FilterSettings));
    }

    public sealed class HighlightedFilterSettings
    {
      public static IconId Id { get; } = new IconId(nameof(HighlightedFilterSettings));
    }
  }
}
