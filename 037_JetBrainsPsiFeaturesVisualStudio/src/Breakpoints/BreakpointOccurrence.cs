using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DocumentModel;
using JetBrains.IDE;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.DebuggerVs
{
  /// <summary>
  /// One of Visual Studio's breakpoints as a result of the breakpoints' browsers and popups: its description, and its
  /// full information as it stood when the occurrence was made; navigating opens its file at its line.
  /// </summary>
  public class BreakpointOccurrence : IOccurrence, INavigatable
  {
    private readonly ISolution mySolution;
    [CanBeNull] private readonly IVsBreakpointInformation myInformation;

    public BreakpointOccurrence([NotNull] ISolution solution, [NotNull] IVsBreakpointDescriptor breakpoint,
      [CanBeNull] IVsBreakpointInformation information)
    {
      mySolution = solution;
      Breakpoint = breakpoint;
      myInformation = information;
    }

    [NotNull]
    public IVsBreakpointDescriptor Breakpoint { get; }

    public ISolution GetSolution() => mySolution;

    public OccurrenceType OccurrenceType => OccurrenceType.Occurrence;

    public bool IsValid => Breakpoint.IsValid;

    public OccurrencePresentationOptions PresentationOptions { get; set; }

    public string DumpToString() => $"BreakpointOccurrence: {Breakpoint.Location}:{(int) Breakpoint.DocCoords.Line + 1}";

    /// <summary>Opens the breakpoint's file at the start of its line; false when the file is no file of the solution.</summary>
    public bool Navigate(ISolution solution, PopupWindowContextSource windowContext, bool transferFocus, TabOptions tabOptions = TabOptions.Default)
    {
      var projectFile = solution.FindProjectItemsByLocation(Breakpoint.Location).FirstOrDefault();
      if (projectFile == null)
        return false;
      var line = myInformation?.FileLine ?? Breakpoint.DocCoords.Line;
      var offset = projectFile.GetDocument().GetLineStartDocumentOffset(line);
      return NavigationRequests.Navigate(projectFile, new TextRange(offset.Offset), transferFocus);
    }
  }
}
