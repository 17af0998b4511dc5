// Stand-in for the language engine's action of a bulb menu's item (an engine, not rebuilt): run in the text control of
// the solution that the menu is shown in.
using JetBrains.ProjectModel;
using JetBrains.TextControl;

namespace JetBrains.MelbeTra.Feature.Services.Bulbs
{
  public interface IBulbAction
  {
    string Text { get; }

    void Execute(ISolution solution, ITextControl textControl);
  }
}
