// Stand-in for the product's preview of code in a results browser: it shows ranges of a file, or that there is nothing to
// preview (the host draws it).
using System.Collections.Generic;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Tree.CodePreview
{
  public interface ICodePanelPreviewControl
  {
    void Show(IProjectFile projectFile, List<DocumentRange> ranges);

    /// <summary>Shows the ranges of the file around the range to show, the first of them selected when asked.</summary>
    void Show(JetBrains.Util.TextRange rangeToShow, IProjectFile projectFile, List<DocumentRange> ranges, bool selectFirst);

    /// <summary>Shows that there is nothing to preview.</summary>
    void ShowDefaultMessage();
  }
}
