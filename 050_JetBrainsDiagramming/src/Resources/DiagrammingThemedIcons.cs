// The diagramming library's icons, which the diagram actions name (the icons are not drawn here: each is its id, in the
// form of the part's other icon classes).
using JetBrains.UI.Icons.CompiledIcons;

namespace JetBrains.Diagramming.Resources
{
  /// <summary>
  /// Each nested class pairs a compiled-icon attribute with a static Id built from the same three
  /// arguments: the resource path, an index and the icon name.
  /// </summary>
  public sealed class DiagrammingThemedIcons
  {
    /// <summary>
    /// The attribute and the Id below repeat the same path, index and name, so an edit to one has
    /// to be made to the other as well, or the two will point at different entries.
    /// </summary>
    [CompiledIconClass("JetBrains.Diagramming;component/resources/DiagrammingIcons/ThemedIcons.Diagramming.Generated.Xaml", 0, "CollapseGraph")]
    public sealed class CollapseGraph : CompiledIconClass
    {
      /// <summary>
      /// The Id carries index 0 and the name of the attribute above it, so code that looks the icon
      /// up by Id agrees with the attribute.
      /// </summary>
      public static JetBrains.UI.Icons.IconId Id = new CompiledIconId("JetBrains.Diagramming;component/resources/DiagrammingIcons/ThemedIcons.Diagramming.Generated.Xaml", 0, "CollapseGraph");
    }

    [CompiledIconClass("JetBrains.Diagramming;component/resources/DiagrammingIcons/ThemedIcons.Diagramming.Generated.Xaml", 1, "ExpandGraph")]
    public sealed class ExpandGraph : CompiledIconClass
    {
      public static JetBrains.UI.Icons.IconId Id = new CompiledIconId("JetBrains.Diagramming;component/resources/DiagrammingIcons/ThemedIcons.Diagramming.Generated.Xaml", 1, "ExpandGraph");
    }

    [CompiledIconClass("JetBrains.Diagramming;component/resources/DiagrammingIcons/ThemedIcons.Diagramming.Generated.Xaml", 2, "GraphDiff")]
    public sealed class GraphDiff : CompiledIconClass
    {
      public static JetBrains.UI.Icons.IconId Id = new CompiledIconId("JetBrains.Diagramming;component/resources/DiagrammingIcons/ThemedIcons.Diagramming.Generated.Xaml", 2, "GraphDiff");
    }

    [CompiledIconClass("JetBrains.Diagramming;component/resources/DiagrammingIcons/ThemedIcons.Diagramming.Generated.Xaml", 3, "MetricDisplay")]
    public sealed class MetricDisplay : CompiledIconClass
    {
      public static JetBrains.UI.Icons.IconId Id = new CompiledIconId("JetBrains.Diagramming;component/resources/DiagrammingIcons/ThemedIcons.Diagramming.Generated.Xaml", 3, "MetricDisplay");
    }

    [CompiledIconClass("JetBrains.Diagramming;component/resources/DiagrammingIcons/ThemedIcons.Diagramming.Generated.Xaml", 4, "PossiblePaths")]
    public sealed class PossiblePaths : CompiledIconClass
    {
      public static JetBrains.UI.Icons.IconId Id = new CompiledIconId("JetBrains.Diagramming;component/resources/DiagrammingIcons/ThemedIcons.Diagramming.Generated.Xaml", 4, "PossiblePaths");
    }

    [CompiledIconClass("JetBrains.Diagramming;component/resources/DiagrammingIcons/ThemedIcons.Diagramming.Generated.Xaml", 5, "SaveGraph")]
    public sealed class SaveGraph : CompiledIconClass
    {
      public static JetBrains.UI.Icons.IconId Id = new CompiledIconId("JetBrains.Diagramming;component/resources/DiagrammingIcons/ThemedIcons.Diagramming.Generated.Xaml", 5, "SaveGraph");
    }

    /// <summary>
    /// Across the classes, the indices run from 0 to 6 in declaration order, one per icon, with
    /// none repeated.
    /// </summary>
    [CompiledIconClass("JetBrains.Diagramming;component/resources/DiagrammingIcons/ThemedIcons.Diagramming.Generated.Xaml", 6, "TransitiveEdges")]
    public sealed class TransitiveEdges : CompiledIconClass
    {
      public static JetBrains.UI.Icons.IconId Id = new CompiledIconId("JetBrains.Diagramming;component/resources/DiagrammingIcons/ThemedIcons.Diagramming.Generated.Xaml", 6, "TransitiveEdges");
    }
  }
}
