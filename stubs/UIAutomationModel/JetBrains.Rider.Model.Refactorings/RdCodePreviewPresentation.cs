// Stand-in for the refactoring engine's view model of a code preview (the engine is not rebuilt): the language of the
// code, named as the kinds of project files name it, and the code to show, which the engine changes.
using JetBrains.DataFlow;

namespace JetBrains.Rider.Model.Refactorings
{
  public class RdCodePreviewPresentation : JetBrains.Application.UI.UIAutomation.IAutomation
  {
    public RdCodePreviewPresentation(string languageName, string text)
    {
      Language = new CodeLanguage(languageName);
      Text = new Property<string>("RdCodePreviewPresentation.Text", text);
    }

    public CodeLanguage Language { get; }

    public IProperty<string> Text { get; }

    public sealed class CodeLanguage
    {
      public CodeLanguage(string name)
      {
        Name = name;
      }

      public string Name { get; }
    }
  }
}
