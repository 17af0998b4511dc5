using System;
using System.Collections.Generic;
using JetBrains.UI.RichText;
using JetBrains.Util;
using System.Linq;
using JetBrains.Lifetimes;
using System.Threading;
using JetBrains.DataFlow;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger
{
  using System.Windows;

  public class Annotation
  {
    public readonly RichText Text;
    public readonly Action<UIElement> ClickAction;
    public readonly List<Hyperlink> Hyperlinks;

    public Annotation()
    {
      this.Text = new RichText();
      this.ClickAction = null;
      this.Hyperlinks = new List<Hyperlink>();
    }

    public Annotation(RichText text, params Hyperlink[] hyperlinks)
    {
      Text = text;
      this.ClickAction = null;
      this.Hyperlinks = hyperlinks.ToList();
    }

    /// <summary>
    /// The action given as tag is stored as ClickAction.
    /// </summary>
    public Annotation(RichText text, Action<UIElement> tag, params Hyperlink[] hyperlinks)
    {
      Text = text;
      this.ClickAction = tag;
      this.Hyperlinks = hyperlinks.ToList();
    }

    public void Append(string text, TextStyle textStyle)
    {
      this.Text.Append(text, textStyle);
    }

    /// <summary>
    /// The link range starts at the current length, so it must be added before the text is
    /// appended; for example, 5 existing chars plus 3 new gives range 5..8.
    /// </summary>
    public void Append(RichText text, Action action)
    {
      this.Hyperlinks.Add(new Hyperlink(TextRange.FromLength(this.Text.Length, text.Length), action));
      this.Text.Append(text);
    }

    /// <summary>
    /// Appends the text in its own styles, with no link.
    /// </summary>
    public void Append(RichText text)
    {
      this.Text.Append(text);
    }

    /// <summary>
    /// Appends the other annotation's text and its links, which move along with the text.
    /// </summary>
    public void Append(Annotation other)
    {
      var offset = this.Text.Length;
      foreach (var link in other.Hyperlinks)
        this.Hyperlinks.Add(new Hyperlink(TextRange.FromLength(offset + link.Range.StartOffset, link.Range.Length), link.LinkAction));
      this.Text.Append(other.Text);
    }

    /// <summary>
    /// Appends the other annotation's plain text in the style, and its links, which move along with the text.
    /// </summary>
    public void Append(Annotation other, TextStyle textStyle)
    {
      var offset = this.Text.Length;
      foreach (var link in other.Hyperlinks)
        this.Hyperlinks.Add(new Hyperlink(TextRange.FromLength(offset + link.Range.StartOffset, link.Range.Length), link.LinkAction));
      this.Text.Append(other.Text.Text, textStyle);
    }

    public class Hyperlink
    {
      public readonly TextRange Range;
      public readonly Action LinkAction;

      public Hyperlink(TextRange range, Action linkAction)
      {
        this.Range = range;
        this.LinkAction = linkAction;
      }
    }
  }

  /// <summary>
  /// Counts open holders and fires Signal with each new value.
  /// </summary>
  public class CountDownEvent
  {
    public ISignal<int> Signal { get; } = new Signal<int>("CountDownEvent");
    private int myCounter;

    public void Increment()
    {
      // Interlocked returns the updated count, so the fired value is the new count: 0 to 1 fires 1.
      Signal.Fire(Interlocked.Increment(ref myCounter));
    }

    public void Decrement()
    {
      Signal.Fire(Interlocked.Decrement(ref myCounter));
    }

    /// <summary>
    /// Increments now and decrements when the lifetime ends, keeping the count balanced.
    /// </summary>
    public void OnLifetime(Lifetime lifetime)
    {
      lifetime.Bracket(Increment, Decrement);
    }
  }
}
