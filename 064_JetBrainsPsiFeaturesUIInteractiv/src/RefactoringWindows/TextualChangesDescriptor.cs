/*
 * Occurrence browser descriptor for the text occurrences found during a rename. UpdateChanges
 * hands the markers to SetResults as occurrences and asks for a collect-and-update pass. The
 * displayed tree model comes from the first occurrence section. Quick search is off and root nodes
 * can collapse.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.UI.TreeModels;
using JetBrains.DataFlow;
using JetBrains.IDE.TreeBrowser;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Feature.Services.Tree.SectionsManagement;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
  public class TextualChangesDescriptor : OccurrenceBrowserDescriptor
  {
    private readonly OccurrenceBrowserPresenter myTextPresenter;

    public TextualChangesDescriptor(ISolution solution, Lifetime lifetime)
      : base(solution)
    {
      Title.Value = "Renaming elements ";
      RootNodesCollapsable = true;

      // Terminating the outer lifetime also terminates the descriptor's own lifetime definition.
      lifetime.AddAction(LifetimeDefinition.Terminate);
    }

    public override bool QuickSearchSupported
    {
      get { return false; }
    }

    public override TreeModel Model
    {
      get
      {
        // Only the first section's model is used; with no sections FirstOrDefault returns null.
        return (this.OccurrenceSections.Select(section => section.Model)).FirstOrDefault();
      }
    }

    public void UpdateChanges(List<TextOccurrenceRenameMarker> textOccurrences)
    {
      SetResults(textOccurrences.Cast<IOccurrence>().AsIList(),
        null, 
        true);
      RequestUpdate(UpdateKind.CollectAndUpdate, true);
    }
  }
}
