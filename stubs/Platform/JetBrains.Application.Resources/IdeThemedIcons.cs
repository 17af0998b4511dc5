// Stand-in for the platform's icons of the IDE (the icons are not drawn here: each is its name).
using JetBrains.UI.Icons;

namespace JetBrains.Application.Resources
{
  public static class IdeThemedIcons
  {
    public sealed class HtmlDocument
    {
      public static JetBrains.UI.Icons.IconId Id { get; } = new JetBrains.UI.Icons.IconId(nameof(HtmlDocument));
    }

    public sealed class InternalPage
    {
      public static IconId Id { get; } = new IconId(nameof(InternalPage));
    }

    public sealed class SearchResults
    {
      public static JetBrains.UI.Icons.IconId Id { get; } = new JetBrains.UI.Icons.IconId(nameof(SearchResults));
    }
  }
}
