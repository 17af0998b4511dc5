// Stand-in for the navigation features' icons (the icons are not drawn here: each is its name).
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.Features.Navigation.Resources
{
  public static class FeaturesFindingThemedIcons
  {
    public sealed class SearchOptionsPage
    {
      public static IconId Id { get; } = new IconId(nameof(SearchOptionsPage));
    }
  }
}
