// Stand-in for the platform's common icons (the icons are not drawn here: each is its name).
using JetBrains.UI.Icons;

namespace JetBrains.Application.UI.Icons.CommonThemedIcons
{
  public static class CommonThemedIcons
  {
    public sealed class CompositeElement
    {
      public static IconId Id { get; } = new IconId(nameof(CompositeElement));
    }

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

    public sealed class Up
    {
      public static IconId Id { get; } = new IconId(nameof(Up));
    }

    public sealed class Down
    {
      public static IconId Id { get; } = new IconId(nameof(Down));
    }

    public sealed class Edit
    {
      public static IconId Id { get; } = new IconId(nameof(Edit));
    }

    public sealed class Close
    {
      public static IconId Id { get; } = new IconId(nameof(Close));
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

    public sealed class Bulb
    {
      public static IconId Id { get; } = new IconId(nameof(Bulb));
    }

    public sealed class Copy16x16
    {
      public static IconId Id { get; } = new IconId(nameof(Copy16x16));
    }

    public sealed class QuickSearch
    {
      public static IconId Id { get; } = new IconId(nameof(QuickSearch));
    }

    public sealed class Document
    {
      public static IconId Id { get; } = new IconId(nameof(Document));
    }

    public sealed class Error
    {
      public static IconId Id { get; } = new IconId(nameof(Error));
    }

    public sealed class ErrorOn
    {
      public static IconId Id { get; } = new IconId(nameof(ErrorOn));
    }

    public sealed class Hourglass
    {
      public static IconId Id { get; } = new IconId(nameof(Hourglass));
    }

    public sealed class ProgressIndefinite
    {
      public static IconId Id { get; } = new IconId(nameof(ProgressIndefinite));
    }

    public sealed class Refresh
    {
      public static IconId Id { get; } = new IconId(nameof(Refresh));
    }

    public sealed class Success
    {
      public static IconId Id { get; } = new IconId(nameof(Success));
    }

    public sealed class Warning
    {
      public static IconId Id { get; } = new IconId(nameof(Warning));
    }

    public sealed class Right
    {
      public static JetBrains.UI.Icons.IconId Id { get; } = new JetBrains.UI.Icons.IconId(nameof(Right));
    }

    public sealed class Delete
    {
      public static IconId Id { get; } = new IconId(nameof(Delete));
    }

    /// <summary>
    /// Unlike the platform's icon classes, which each give a static Id, this class and the two
    /// after it have no Id in this stub.
    /// </summary>
    public sealed class Export
    {
    }

    public sealed class Undo
    {
    }

    public sealed class Redo
    {
    }
  }
}
