/*
 * Backs a goto-type chooser for a type-dependencies diagram. Describe builds each popup entry and
 * colours types already on the diagram green. ExecuteItem either navigates to the chosen type if
 * it is shown or adds it to the diagram, so picking a type never duplicates it.
 */
using System;
using System.Drawing;
using JetBrains.Application;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Psi;
using JetBrains.Application.UI.Controls.JetPopupMenu;
using JetBrains.Application.UI.Controls.JetPopupMenu.Detail;
using JetBrains.Util;
using JetBrains.UI.Utils;
using JetBrains.UI.Wpf.Controls;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  internal class AddOrNavigateDeclaredElementController : GotoTypeController
  {
    private readonly TypeDependenciesDiagramDescriptor myTypeDependenciesDiagramDescriptor;

    public AddOrNavigateDeclaredElementController(TypeDependenciesDiagramDescriptor typeDependenciesDiagramDescriptor, Lifetime lifetime, ISolution solution, LibrariesFlag librariesFlag, IShellLocks locks)
      : base(lifetime, solution, librariesFlag, "type", locks, false)
    {
      myTypeDependenciesDiagramDescriptor = typeDependenciesDiagramDescriptor;
    }

    /// <summary>
    /// Runs when the user picks an entry and always returns true. Any key that is not a
    /// declared-element occurrence of a type element fails the assertions below.
    /// </summary>
    protected override bool ExecuteItem(JetPopupMenuItem item, ISignal<bool> closeBeforeExecute)
    {
      var typeOccurrence = item.Key as DeclaredElementOccurrence;
      Assertion.AssertNotNull(typeOccurrence, "Should be declaredelementOccurrence");
      var typeElement = typeOccurrence.DisplayElement as ITypeElement;
      Assertion.AssertNotNull(typeElement, "Got not-typeElement from the TypeCHooser");

      // This containment test matches the one in Describe, so green entries are exactly the ones
      // that navigate instead of adding.
      if (myTypeDependenciesDiagramDescriptor.DisplayedElements.Contains(typeElement))
      {
        myTypeDependenciesDiagramDescriptor.Navigate(typeElement);
      }
      else
      {
        // AddTypeElements takes a collection, so the single type is wrapped in a one-element
        // array.
        myTypeDependenciesDiagramDescriptor.AddTypeElements(new ITypeElement[] { typeElement });
      }

      return true;
    }

    /// <summary>
    /// Builds the presentation with matching characters highlighted. It repeats the same
    /// occurrence-to-type unwrapping and assertions as ExecuteItem.
    /// </summary>
    protected override JetPopupMenuItem Describe(IOccurrence occurrence, MatchingInfo matchingInfo)
    {
      var descriptor = OccurrencePresentationManager.Instance.DescribeOccurrenceWithMatchingChars(occurrence, GetPresentationOptions(), matchingInfo);
      var typeOccurrence = occurrence as DeclaredElementOccurrence;
      Assertion.AssertNotNull(typeOccurrence, "Should be declaredelementOccurrence");
      var typeElement = typeOccurrence.DisplayElement as ITypeElement;
      Assertion.AssertNotNull(typeElement, "Got not-typeElement from the TypeCHooser");
      if (myTypeDependenciesDiagramDescriptor.DisplayedElements.Contains(typeElement))
      {
        descriptor.Text.SetForeColor(Color.Green);
      }
      // The occurrence itself becomes the item key, and ExecuteItem later unwraps it again.
      return new JetPopupMenuItem(occurrence, descriptor);
    }
  }
}
