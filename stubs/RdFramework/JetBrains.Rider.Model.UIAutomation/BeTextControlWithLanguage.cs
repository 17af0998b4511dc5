// Stand-in for the IDE's model of a text control of code in a language (the IDE's UI, not rebuilt): the language (none
// for any) and the text control.
namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeTextControlWithLanguage : BeControl, JetBrains.Application.UI.UIAutomation.IAutomation
  {
    public BeTextControlWithLanguage(BeLanguage language)
    {
      Language = language;
    }

    public BeLanguage Language { get; }

    public BeTextControl TextControl { get; } = new BeTextControl();
  }
}
