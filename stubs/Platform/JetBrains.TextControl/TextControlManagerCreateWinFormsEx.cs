// Stand-in for the platform's creation of a WinForms text control of the parameters.
namespace JetBrains.TextControl
{
  public static class TextControlManagerCreateWinFormsEx
  {
    public static WinFormsTextControl CreateTextControl(this ITextControlManager manager, CreateWinFormsTextControlParams createParams) =>
      new WinFormsTextControl(manager.CreateTextControl<ITextControl>(createParams), createParams);
  }
}
