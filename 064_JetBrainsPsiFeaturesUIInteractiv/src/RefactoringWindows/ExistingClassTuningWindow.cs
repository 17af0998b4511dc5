/*
 * A control bound to an `RdTransformParametersPresentation` that is passed in through its
 * constructor.
 */
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls;
using JetBrains.Rider.Model.Refactorings;
using JetBrains.Util;
using System.Windows;
using System.Windows.Controls;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
    public partial class ExistingClassTuningWindow : UserControl
    {
        public ExistingClassTuningWindow(RdTransformParametersPresentation model)
        {
            // Set before `InitializeComponent`, so markup bindings see the model as soon as they
            // are created.
            DataContext = model;
            InitializeComponent();
        }
    }
}
