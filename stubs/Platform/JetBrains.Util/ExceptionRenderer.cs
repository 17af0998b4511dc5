// Stand-in for the platform's exception renderer: turns an exception, its inner exceptions and stacks into text.
using System;

namespace JetBrains.Util
{
  public static class ExceptionRenderer
  {
    /// <summary>Set by programs that may show data the renderer would otherwise leave out; this renderer leaves nothing out.</summary>
    public static bool ForceRenderSensitiveData;

    public static RenderedException RenderException(Exception exception, object context, bool full)
    {
      return new RenderedException(exception.ToString());
    }

    /// <summary>As the full rendering; the stand-in takes no settings of its own.</summary>
    public static RenderedException RenderException(Exception exception, object context, object settings) => RenderException(exception, context, true);

    /// <summary>The exception with its inner exceptions and stacks, as text.</summary>
    public static RenderedException RenderException(this Exception exception) => RenderException(exception, null, true);

    public sealed class RenderedException
    {
      internal RenderedException(string fullText)
      {
        FullText = fullText;
      }

      public string FullText { get; }

      /// <summary>The first line of the text: the type and message of the exception.</summary>
      public string Message => FullText.Split(new[] {'\r', '\n'}, 2)[0];
    }
  }
}
