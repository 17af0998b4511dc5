/*
 * Code-behind for a view of type parameter usages through a hierarchy. Usages is a plain
 * auto-property, so assigning it raises no change notification to bindings.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using JetBrains.MelbeTra.Refactorings.Common;
using JetBrains.Util;


namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
    /// <summary>
    /// Interaction logic for PullTypeParameterThroughHierarchyView.xaml
    /// </summary>
    public partial class PullTypeParameterThroughHierarchyView : UserControl
    {
        public IList<ProblemNodePresentation> Usages { get; set; }
    }
}
