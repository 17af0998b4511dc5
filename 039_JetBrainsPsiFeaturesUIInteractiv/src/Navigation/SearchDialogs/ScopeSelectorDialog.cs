/*
 * Modal dialog that wraps a ScopeSelector with Find (OK) and Cancel buttons. Both fields must be
 * set before InitializeComponent, because the designer code passes them to the ScopeSelector
 * constructor; SelectedSearchDomain just forwards the selector's choice.
 */
using System.Windows.Forms;
using JetBrains.Application.UI.Components;
using JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation;
using JetBrains.UI.Components;
using JetBrains.UI.Extensions;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Navigation.SearchDialogs
{
    public partial class ScopeSelectorDialog : Form
    {
        private readonly ISearchDomainContext mySearchDomainContext;
        private readonly IUIApplication myEnvironment;

        public ScopeSelectorDialog(ISearchDomainContext searchDomainContext, IUIApplication environment)
        {
            mySearchDomainContext = searchDomainContext;
            myEnvironment = environment;
            InitializeComponent();
            environment.WindowBranding.SetIconAndCaption(this, "Search Properties");
        }

        public JetBrains.MelbeTra.Psi.Search.ISearchDomain SelectedSearchDomain
        {
            get { return myScopeSelector.SelectedSearchDomain; }
        }
    } 
}
