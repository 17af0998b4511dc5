// Stand-in for the structural search's dialog of the frontend (the engine's UI, not rebuilt): the pattern the user edits
// (its editor is the engine's: the pattern is kept as given), the scope chosen among the context's (the default first),
// find or replace, and an OK button whose click is told to OkClick and closes the dialog unless a handler cancels it.
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Components;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Validation;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation;
using JetBrains.MelbeTra.Feature.Services.StructuralSearch;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;
using JetBrains.TextControl;
using JetBrains.TextControl.DocumentMarkup;

namespace JetBrains.MelbeTra.Features.StructuralSearch
{
  public class StructuralSearchForm : Form
  {
    private readonly ComboBox myScopes = new ComboBox {DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top};
    private readonly NamedSearchDomain[] myDomains;
    private readonly Button myOk = new Button {Dock = DockStyle.Bottom};
    private bool myReplaceMode;

    public StructuralSearchForm(Lifetime lifetime, ISolution solution, ISearchDomainContext searchDomainContext, StructuralSearchEngine engine,
      PsiProjectFileTypeCoordinator fileTypeCoordinator, IWin32Window owner, IWindowBranding windowBranding, IShellLocks locks,
      FormValidators formValidators, IWindowsHookManager windowsHookManager, IDocumentMarkupManager documentMarkupManager,
      object placeholderEditorManager, IUIApplication environment, ILanguages languages, LanguageManager languageManager,
      IIdeInMemoryDocumentFactory documentFactory, IRunningDocuments runningDocuments, IAutomationViewsRegistry viewsRegistry,
      IComponentContainer container, ITextControlManager textControlManager, bool modal)
    {
      myDomains = searchDomainContext == null
        ? new NamedSearchDomain[0]
        : new[] {searchDomainContext.GetDefaultDomain(false)}.Concat(searchDomainContext.GetUserSelectableVariants(false)
          .Where(domain => domain.SearchDomain != searchDomainContext.GetDefaultDomain(false).SearchDomain)).ToArray();
      myScopes.Items.AddRange(myDomains.Select(domain => (object) domain.PresentableName).ToArray());
      if (myDomains.Length > 0)
        myScopes.SelectedIndex = 0;
      myOk.Click += (sender, args) =>
      {
        var cancel = new CancelEventArgs();
        OkClick?.Invoke(this, cancel);
        if (!cancel.Cancel)
          Close();
      };
      Controls.Add(myScopes);
      Controls.Add(myOk);
      AcceptButton = myOk;
      lifetime.OnTermination(Close);
    }

    public event CancelEventHandler OkClick;

    public IStructuralSearchPattern Pattern { get; set; }

    public Severity Severity { get; set; }

    /// <summary>The scope chosen; null when the dialog has none (a highlighting pattern's).</summary>
    public NamedSearchDomain SelectedSearchDomain => myScopes.SelectedIndex < 0 ? null : myDomains[myScopes.SelectedIndex];

    public bool ReplaceMode
    {
      get => myReplaceMode;
      set
      {
        myReplaceMode = value;
        myOk.Text = value ? OkButtonTextReplace : OkButtonTextFind;
      }
    }

    public string OkButtonTextFind { get; set; }

    public string OkButtonTextReplace { get; set; }

    public string SaveButtonText { get; set; }

    public bool CanSwitchModes { get; set; }

    public bool ShowComments { get; set; }

    public bool ShowSecondaryControls { get; set; }
  }
}
