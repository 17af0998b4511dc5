// Stand-in for the language engine's provider of the view of the generation pane (an engine, not rebuilt): with no
// interactive UI there is none.
using System.Windows.Controls;
using JetBrains.Application;
using JetBrains.Lifetimes;

namespace JetBrains.MelbeTra.ExternalSources.Generation.ToolWindow
{
  [ShellComponent]
  public class GenerationViewProviderStub
  {
    public virtual UserControl Create(Lifetime lifetime, GenerationManager generationManager) => null;
  }
}
