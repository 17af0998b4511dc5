// Stand-in for the IDE integration's text control shown in a text view of Visual Studio's editor: null while there is
// none.
using JetBrains.DataFlow;
using JetBrains.Platform.VisualStudio.SinceVs10.Interop.Extension;
using Microsoft.VisualStudio.Text.Editor;

namespace JetBrains.Platform.VisualStudio.SinceVs10.Interop.Extension.TextControl
{
  public static class TextViewTextControlEx
  {
    public static IProperty<JetBrains.TextControl.ITextControl> JetTextControl(this ITextView textView) =>
      textView.GetOrCreateLiveProperty<JetBrains.TextControl.ITextControl>();
  }
}
