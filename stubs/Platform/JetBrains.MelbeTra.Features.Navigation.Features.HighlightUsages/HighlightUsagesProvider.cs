// Stand-in for the IDE's highlighting of usages in a text control (the editor's highlighters, not rebuilt): the
// occurrences of a search are marked in the text control until it ends.
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.ProjectModel;
using JetBrains.TextControl;

namespace JetBrains.MelbeTra.Features.Navigation.Features.HighlightUsages
{
  [ShellComponent]
  public class HighlightUsagesProvider
  {
    /// <summary>The occurrences marked last, in their text control.</summary>
    public ICollection<IOccurrence> Highlighted { get; private set; }

    public ITextControl TextControl { get; private set; }

    public void HighlightOccurrences(ICollection<IOccurrence> occurrences, ISolution solution, ITextControl textControl, object descriptor)
    {
      Highlighted = occurrences;
      TextControl = textControl;
    }
  }
}
