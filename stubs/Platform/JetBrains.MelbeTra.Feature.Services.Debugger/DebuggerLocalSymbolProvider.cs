// Stand-in for the product's finder of where a local of the debugger's frame is declared in code (it reads the code
// model, an engine not rebuilt: here no code is parsed, so it finds none).
using System;
using JetBrains.DocumentModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Debugger
{
  [SolutionComponent]
  public class DebuggerLocalSymbolProvider
  {
    /// <summary>The declaration of the local of that name that the range sees, with its element; null when there is
    /// none.</summary>
    public Tuple<ITreeNode, IDeclaredElement> FindLocalDeclarationAt(IPsiSourceFile sourceFile, DocumentRange range, string name) => null;
  }
}
