// Stand-in for the platform's creation of a text control of the parameters, as a text control.
namespace JetBrains.TextControl
{
  public static class TextControlManagerCreateEx
  {
    public static ITextControl CreateTextControl(this ITextControlManager manager, CreateParams createParams) =>
      manager.CreateTextControl<ITextControl>(createParams);
  }
}
