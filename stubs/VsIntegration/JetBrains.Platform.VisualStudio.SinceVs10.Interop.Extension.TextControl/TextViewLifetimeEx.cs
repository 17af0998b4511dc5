// Stand-in for the IDE integration's lifetime of a text view of Visual Studio's editor: it ends when the view closes.
using JetBrains.Lifetimes;
using Microsoft.VisualStudio.Text.Editor;

namespace JetBrains.Platform.VisualStudio.SinceVs10.Interop.Extension.TextControl
{
  public static class TextViewLifetimeEx
  {
    private sealed class ViewLifetime
    {
      public readonly LifetimeDefinition Definition = new LifetimeDefinition();
    }

    public static Lifetime GetTextViewLifetime(this ITextView textView) =>
      textView.Properties.GetOrCreateSingletonProperty(() =>
      {
        var lifetime = new ViewLifetime();
        if (textView.IsClosed)
          lifetime.Definition.Terminate();
        else
          textView.Closed += (_, __) => lifetime.Definition.Terminate();
        return lifetime;
      }).Definition.Lifetime;
  }
}
