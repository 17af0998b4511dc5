/*
 * The default view for an RdSelectionCollection. Rendering wraps a new RefactoringsListControl,
 * given the collection as its ViewModelCollection, in a DockPanel and returns the panel. A fresh
 * control is created on every render.
 */
using JetBrains.Annotations;
using JetBrains.Application.UI.Automation;
using JetBrains.DataFlow;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls;
using JetBrains.Rider.Model.Refactorings;
using JetBrains.UI.Extensions.AvalonEx;
using JetBrains.UI.SrcView.Automation;
using System.Windows;
using System.Windows.Controls;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  [View(ViewKind.Default)]
  public class RefactoringListConltrolView : ViewControl<RdSelectionCollection>
  {
    protected override UIElement OnRenderView([NotNull] Lifetime lifetime, [NotNull] RdSelectionCollection selectionCollection)
    {
      var dockPanel = new DockPanel();
      var refactoringsListControl = new RefactoringsListControl {ViewModelCollection = selectionCollection};
      dockPanel.AddChild(refactoringsListControl);
      return dockPanel;
    }
  }
}
