// Stand-in for the IDE integration's host of Visual Studio's IntelliSense for Visual Studio 2010-2017 (a base layer, not
// rebuilt): whether Visual Studio's own code completion is shown, asked of its active text view (its completor window).
using System;
using JetBrains.Application;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.TextControl;
using Microsoft.VisualStudio.TextManager.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs10.TextControl.Intellisense
{
  [ShellComponent]
  public class VsIntellisenseHostSinceVs10
  {
    private readonly Lazy<IVsTextManager> myVsTextManager;

    public VsIntellisenseHostSinceVs10(Lazy<IVsTextManager> vsTextManager, MapTextControlIdsToTextViews mapTextControlToViews)
    {
      myVsTextManager = vsTextManager;
    }

    /// <summary>Whether Visual Studio's completion window is shown in its active text view.</summary>
    public virtual bool IsHostCodeCompletionActive(RunningTextControlId textControlId) =>
      myVsTextManager.Value.GetActiveView(1, null, out var view) == 0 && view is IVsTextViewEx viewEx &&
      viewEx.IsCompletorWindowActive() == 0;
  }
}
