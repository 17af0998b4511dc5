/*
 * Immutable display text for a peek result: a required label and title, each with an optional
 * tooltip. The label tooltip can be any object, while the title tooltip is a string.
 */
using JetBrains.Annotations;

namespace JetBrains.Platform.VisualStudio.Protocol.Common.PeekSessions
{
  public sealed class PeekResultDisplayInfo
  {
    [NotNull] public string Label { get; }
    [CanBeNull] public object LabelTooltip { get; }
    [NotNull] public string Title { get; }
    [CanBeNull] public string TitleTooltip { get; }

    public PeekResultDisplayInfo([NotNull] string label, [CanBeNull] object labelTooltip, [NotNull] string title, [CanBeNull] string titleTooltip)
    {
      Label = label;
      LabelTooltip = labelTooltip;
      Title = title;
      TitleTooltip = titleTooltip;
    }
  }
}
