// Stand-in for the platform's manager of the text controls, which creates them.
namespace JetBrains.TextControl
{
  public interface ITextControlManager
  {
    /// <summary>A text control of the parameters' document, which runs until their lifetime ends.</summary>
    T CreateTextControl<T>(CreateParams createParams) where T : class, ITextControl;
  }
}
