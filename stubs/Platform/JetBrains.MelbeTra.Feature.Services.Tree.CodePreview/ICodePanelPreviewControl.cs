// Stand-in for the product's preview of code in a results browser: it shows ranges of a file (the host draws it).
using System.Collections.Generic;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Tree.CodePreview
{
  public interface ICodePanelPreviewControl
  {
    void Show(IProjectFile projectFile, List<DocumentRange> ranges);
  }
}
