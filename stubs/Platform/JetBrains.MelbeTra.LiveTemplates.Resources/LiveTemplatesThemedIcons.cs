// Stand-in for the live templates' icons (the icons are not drawn here: each is its name).
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.LiveTemplates.Resources
{
  public static class LiveTemplatesThemedIcons
  {
    public sealed class AddLiveTemplate
    {
      public static IconId Id { get; } = new IconId(nameof(AddLiveTemplate));
    }

    public sealed class NewFolderLiveTemplate
    {
      public static IconId Id { get; } = new IconId(nameof(NewFolderLiveTemplate));
    }

    public sealed class ManageLayers
    {
      public static IconId Id { get; } = new IconId(nameof(ManageLayers));
    }

    public sealed class ShowPredefinedTemplates
    {
      public static IconId Id { get; } = new IconId(nameof(ShowPredefinedTemplates));
    }
  }
}
