using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JetBrains.MelbeTra.Refactorings.Common;
using JetBrains.MelbeTra.Refactorings.PushPullTool;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
    /// <summary>
    /// Interaction logic for PullParameterTreeView.xaml
    /// </summary>
    public partial class PullParameterTreeView : UserControl, IPullView
    {
        public PullParameterTreeView(PullToolSession session)
        {
            Usages = new ObservableCollection<ProblemNodePresentation>();
            foreach (var item in session.RootItems)
                Usages.Add(item.Presentation);
            InitializeComponent();
            // OOTB behaviour works only when first column is not visible, wo we handled it this way
            this.Loaded += (sender, e) => this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        public ObservableCollection<ProblemNodePresentation> Usages { get; set; }
    }
}
