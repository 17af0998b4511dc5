// Stand-in for the product's browser of the structure of the file in the editor (an engine, not rebuilt): the file it
// shows the structure of, none until the editor gives one.
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.Inspections.CodeStructure
{
  [SolutionComponent]
  public class CodeStructureBrowser
  {
    public IProperty<IPsiSourceFile> CurrentFile { get; } = new Property<IPsiSourceFile>("CodeStructureBrowser.CurrentFile");
  }
}
