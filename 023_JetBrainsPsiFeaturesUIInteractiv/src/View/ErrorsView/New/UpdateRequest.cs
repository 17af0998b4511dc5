/*
 * Request to refresh the tree. The first constructor covers everything and starts with an empty
 * file set. The second lists specific files and always leaves ShouldUpdateAll false.
 */
using System.Collections.Generic;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.New
{
  internal class UpdateRequest
  {
    public UpdateRequest(bool shouldUpdateAll)
    {
      ShouldUpdateAll = shouldUpdateAll;
      Files = new JetHashSet<SourceFilePtr>();
    }

    public UpdateRequest(ISet<SourceFilePtr> files)
    {
      ShouldUpdateAll = false;
      Files = files;
    }

    public bool ShouldUpdateAll { get; }

    public ISet<SourceFilePtr> Files { get; }
  }
}
