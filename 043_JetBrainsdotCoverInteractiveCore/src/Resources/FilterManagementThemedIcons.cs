using JetBrains.UI.Icons;

namespace JetBrains.dotCover.Interactive.Core.Resources
{
  /// <summary>
  /// The icons of the filters' options.
  /// </summary>
  public sealed class FilterManagementThemedIcons
  {
    public sealed class AddExcludedFileMask
    {
      public static IconId Id { get; } = new IconId(nameof(AddExcludedFileMask));
    }
  }
}
