// Stand-in for the platform's common icons (the icons are not drawn here: each is its name).
using JetBrains.UI.Icons;

namespace JetBrains.Application.UI.Icons.CommonThemedIcons
{
  public static class CommonThemedIcons
  {
    public sealed class Debug
    {
      public static IconId Id { get; } = new IconId(nameof(Debug));
    }

    public sealed class Create
    {
      public static IconId Id { get; } = new IconId(nameof(Create));
    }

    public sealed class Duplicate
    {
      public static IconId Id { get; } = new IconId(nameof(Duplicate));
    }

    public sealed class Edit
    {
      public static IconId Id { get; } = new IconId(nameof(Edit));
    }

    public sealed class Remove
    {
      public static IconId Id { get; } = new IconId(nameof(Remove));
    }

    public sealed class MenuItemCheck
    {
      public static IconId Id { get; } = new IconId(nameof(MenuItemCheck));
    }

    public sealed class Question
    {
      public static IconId Id { get; } = new IconId(nameof(Question));
    }

    public sealed class Save
    {
      public static IconId Id { get; } = new IconId(nameof(Save));
    }

    public sealed class Filter
    {
      public static IconId Id { get; } = new IconId(nameof(Filter));
    }

    public sealed class DotCoverExecute
    {
      public static IconId Id { get; } = new IconId(nameof(DotCoverExecute));
    }
  }
}
