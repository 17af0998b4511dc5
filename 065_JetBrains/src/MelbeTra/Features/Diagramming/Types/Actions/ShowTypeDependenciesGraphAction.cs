/*
 * Defines the "Show Type Dependency Diagram" action and inserts it first in the solution item
 * hierarchies group. Its behavior is inherited from InspectThisActionBase, parameterized with
 * ShowTypeDependenciesProvider; this class only supplies the caption. The Title and ActionId
 * constants are public so the provider can reuse them for its inspect workflow entry.
 */
using System;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Feature.Services.Actions;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Feature.Services.InspectThis;
using JetBrains.MelbeTra.Feature.Services.Navigation.Descriptors;
using JetBrains.MelbeTra.Features.Diagramming.Resources;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.DataContext;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
    [ActionAttribute(ActionId, "Show &Type Dependency Diagram",
      Id = 29560, 
      Icon = typeof (FeaturesDiagrammingThemedIcons.TypeLayout))]
    public class ShowTypeDependenciesGraphAction : InspectThisActionBase<ShowTypeDependenciesProvider>,
                                                   IInsertFirst<IntoSolutionItemGroup_Hierarchies>
    {
      public const string Title = "Show &Type Dependency Diagram";
      public const string ActionId = "ShowTypesDependencies";

      protected override RichText Caption
      {
        get { return Title; }
      }
    }
}
