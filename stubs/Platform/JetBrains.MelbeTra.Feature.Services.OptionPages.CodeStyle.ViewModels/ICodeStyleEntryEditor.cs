// Stand-in for the language engine's editor of a code style entry's value in the code style options (an engine, not
// rebuilt): a switch is toggled.
namespace JetBrains.MelbeTra.Feature.Services.OptionPages.CodeStyle.ViewModels
{
  public interface ICodeStyleEntryEditor
  {
    void Toggle();
  }
}
