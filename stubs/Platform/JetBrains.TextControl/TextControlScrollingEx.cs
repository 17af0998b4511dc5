// Stand-in for the platform's scrolling of a text control: the host draws the text control (not rebuilt), so a scroll
// only keeps the position last scrolled to.
using System.Runtime.CompilerServices;
using JetBrains.TextControl.Coords;

namespace JetBrains.TextControl
{
  public static class TextControlScrollingEx
  {
    private static readonly ConditionalWeakTable<ITextControl, Scrolling> ourScrollings = new ConditionalWeakTable<ITextControl, Scrolling>();

    extension(ITextControl textControl)
    {
      public ITextControlScrolling Scrolling => ourScrollings.GetValue(textControl, _ => new Scrolling());
    }

    private sealed class Scrolling : ITextControlScrolling
    {
      public ITextControlPos Position { get; private set; }

      public void ScrollTo(ITextControlPos position, TextControlScrollType scrollType) => Position = position;
    }
  }
}
