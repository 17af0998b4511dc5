// Stand-in for the language engine's entry of the code style options (an engine, not rebuilt): the editor of its value,
// none where the entry has no value of its own.
namespace JetBrains.MelbeTra.Feature.Services.OptionPages.CodeStyle.ViewModels
{
  public interface ICodeStyleEntry
  {
    ICodeStyleEntryEditor Editor { get; }
  }
}
