// Stand-in for the product's text of a breakpoint in its browsers: its file name and line (from 1), then the text of its
// line, greyed; with no breakpoint, no text and no file.
using System.Linq;
using JetBrains.DocumentModel;
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;
using JetBrains.ProjectModel;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.Features.Navigation.Debugger
{
  public static class BreakpointOccurrencePresenter
  {
    public static RichText CreateOccurrenceRichText(IVsBreakpointInformation breakpoint, ISolution solution, out IProjectFile projectFile)
    {
      projectFile = null;
      var text = new RichText();
      if (breakpoint == null)
        return text;
      text.Append(breakpoint.Location.Name + ":" + ((int) breakpoint.FileLine + 1));
      projectFile = Enumerable.FirstOrDefault(solution.FindProjectItemsByLocation(breakpoint.Location));
      var document = projectFile?.GetDocument();
      if (document != null && (int) breakpoint.FileLine < (int) document.GetLineCount())
        text.Append(" " + document.GetLineText(breakpoint.FileLine).Trim(), TextStyle.FromForeColor(System.Drawing.Color.Gray));
      return text;
    }
  }
}
