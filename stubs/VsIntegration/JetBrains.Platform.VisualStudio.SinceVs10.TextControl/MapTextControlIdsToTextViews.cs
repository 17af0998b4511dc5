// Stand-in for the IDE integration's map of its text controls (by their running ids) to the text views of Visual
// Studio's editor that show them, which the integration fills as Visual Studio opens and closes views.
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Lifetimes;
using JetBrains.TextControl;
using Microsoft.VisualStudio.Text.Editor;

namespace JetBrains.Platform.VisualStudio.SinceVs10.TextControl
{
  [ShellComponent]
  public class MapTextControlIdsToTextViews
  {
    private readonly Dictionary<RunningTextControlId, IWpfTextView> myViews = new Dictionary<RunningTextControlId, IWpfTextView>();

    /// <summary>The view shows the text control while the lifetime lasts.</summary>
    public void Register(Lifetime lifetime, RunningTextControlId id, IWpfTextView view)
    {
      lock (myViews)
        myViews[id] = view;
      lifetime.OnTermination(() =>
      {
        lock (myViews)
          if (myViews.TryGetValue(id, out var registered) && registered == view)
            myViews.Remove(id);
      });
    }

    /// <summary>The view of the text control; null when Visual Studio shows it in none.</summary>
    public IWpfTextView TryGetTextView(RunningTextControlId id)
    {
      lock (myViews)
        return myViews.TryGetValue(id, out var view) ? view : null;
    }
  }
}
