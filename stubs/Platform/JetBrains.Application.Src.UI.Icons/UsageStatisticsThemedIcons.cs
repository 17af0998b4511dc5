// Stand-in for the platform's icons of the usage statistics (the icons are not drawn here: each is its name).
using JetBrains.UI.Icons;

namespace JetBrains.Application.Src.UI.Icons
{
  public static class UsageStatisticsThemedIcons
  {
    public sealed class ProductUsagePage
    {
      public static IconId Id { get; } = new IconId(nameof(ProductUsagePage));
    }
  }
}
