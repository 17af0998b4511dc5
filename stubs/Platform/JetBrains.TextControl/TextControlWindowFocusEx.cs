// Stand-in for the platform's focus of a text control's window: whether it has the keyboard (a window of the stand-ins'
// text controls tells it; another has no focus).
using JetBrains.DataFlow;

namespace JetBrains.TextControl
{
  public static class TextControlWindowFocusEx
  {
    extension(ITextControlWindow window)
    {
      public IProperty<bool> IsFocused =>
        (window as WinFormsImpl.WindowModelImpl)?.IsFocused ?? new Property<bool>("TextControlWindow.IsFocused", false);
    }
  }
}
