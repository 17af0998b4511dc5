/*
 * A goto-type popup controller tied to a type dependencies diagram descriptor, its only state.
 * Describe builds a popup entry for each found type and colours it green when the descriptor
 * already displays that type. ExecuteItem runs the same membership test on the chosen entry: a
 * displayed type is navigated to, and any other type is added to the diagram. Both methods assert
 * that the occurrence is a DeclaredElementOccurrence whose element is an ITypeElement.
 */
using JetBrains.Application;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.Controls.JetPopupMenu.Detail;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ItemProviders;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Psi;
using JetBrains.TextControl;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  internal class AddOrNavigateDeclaredElementController : GotoTypeController
  {
    private readonly TypeDependenciesDiagramDescriptor myTypeDependenciesDiagramDescriptor;

    /// <summary>
    /// Gives the base a new GotoByNameModel bound to the same lifetime, and passes the item
    /// provider, solution, popup context and libraries flag through unchanged.
    /// </summary>
    public AddOrNavigateDeclaredElementController(TypeDependenciesDiagramDescriptor typeDependenciesDiagramDescriptor, Lifetime lifetime, ISolution solution, LibrariesFlag librariesFlag,
                              IMainWindowPopupWindowContext mainWindowPopupWindowContext, GotoTypeItemsProvider provider)
      : base(lifetime, new GotoByNameModel(lifetime), provider, solution, mainWindowPopupWindowContext, librariesFlag)
    {
      myTypeDependenciesDiagramDescriptor = typeDependenciesDiagramDescriptor;
    }

    /// <summary>
    /// The item's Tag must be the DeclaredElementOccurrence that Describe passed as the first
    /// argument when it built the menu item. The method always returns true once both assertions
    /// hold.
    /// </summary>
    protected override bool ExecuteItem(JetPopupMenuItem item, ISignal<bool> closeBeforeExecute)
    {
      var declaredElementOccurrence = item.Tag as DeclaredElementOccurrence;
      Assertion.AssertNotNull(declaredElementOccurrence, "Should be declaredelementOccurrence");

      var declarator = declaredElementOccurrence.GetDeclaredElement() as ITypeElement;

      Assertion.AssertNotNull(declarator, "Got not-typeElement from the TypeCHooser");

      // Branch example: if the diagram already shows the chosen type, only the view moves to it.
      // Otherwise the type is added as a one-element array and nothing else on the diagram
      // changes.
      if (myTypeDependenciesDiagramDescriptor.DisplayedElements.Contains(declarator))
      {
        myTypeDependenciesDiagramDescriptor.Navigate(declarator);
      }
      else
      {
        myTypeDependenciesDiagramDescriptor.AddTypeElements(new[] { declarator });
      }

      return true;
    }

    protected override JetPopupMenuItem Describe(PresentableGotoItem item)
    {
      var occurrence = Assertion.NotNull(item.Occurrence);
      var matchingChars = item.MatchingInfo;
      var descriptor = OccurrencePresentationManager.Instance.DescribeOccurrenceWithMatchingChars(
        occurrence, GetPresentationOptions(), matchingChars);

      var declaredElementOccurrence = occurrence as DeclaredElementOccurrence;
      Assertion.AssertNotNull(declaredElementOccurrence, "Should be declaredelementOccurrence");

      var declarator = declaredElementOccurrence.GetDeclaredElement() as ITypeElement;
      Assertion.AssertNotNull(declarator, "Got not-typeElement from the TypeCHooser");

      // This is the same DisplayedElements test that ExecuteItem uses, so a green entry marks a
      // type that will be navigated to rather than added.
      if (myTypeDependenciesDiagramDescriptor.DisplayedElements.Contains(declarator))
      {
        descriptor.Text.SetForeColor(System.Drawing.Color.Green);
      }
      
      return new JetPopupMenuItem(occurrence, descriptor);
    }
  }
}
