/*
 * Code-behind for the local history window. It keeps the services needed to build its content and
 * swaps that content between two views. When local history is enabled it shows a tree of history
 * items; otherwise it shows a view explaining how to enable it. Content is built once at
 * construction and rebuilt each time the display's ReloadContents signal fires.
 */
using JetBrains.Application.changes;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.DataFlow;
using JetBrains.IDE.ResultList;
using JetBrains.IDE.TreeBrowser;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.UI
{
  /// <summary>
  /// Interaction logic for LocalHistoryView.xaml
  /// </summary>
  public partial class LocalHistoryView
  {
    private readonly Lifetime myLifetime;
    private readonly ILocalHistoryManager myLocalHistoryManager;
    private readonly ILocalHistoryDisplay myDisplay;
    private readonly IActionBarManager myActionBarManager;
    private readonly IUIApplication myEnvironment;
    private readonly IFilteredHistory myFilteredHistory;
    private readonly TreeModelBrowserDescriptorBase myLocalHistoryTreeModelBrowserDescriptor;
    private readonly ChangeManager myChangeManager;
    private readonly ResultListManager myResultListManager;
    private readonly IWindowsHookManager myWindowsHookManager;
    private readonly OptionsManager myOptionsManager;
    /// <summary>
    /// Hands each tree panel its own lifetime. Taking the next one ends the previous panel's
    /// lifetime, so replaced content stops its subscriptions.
    /// </summary>
    private readonly SequentialLifetimes myContentLifetimes;

    public LocalHistoryView(Lifetime lifetime, IShellLocks locks,
      ILocalHistoryManager localHistoryManager, ILocalHistoryDisplay display, IFilteredHistory filteredHistory,
      TreeModelBrowserDescriptorBase localHistoryTreeModelBrowserDescriptor, IActionBarManager actionBarManager,
      IUIApplication uiApplication, ChangeManager changeManager,
      ResultListManager resultListManager, IWindowsHookManager windowsHookManager,
      OptionsManager optionsManager)
    {
      myActionBarManager = actionBarManager;
      myEnvironment = uiApplication;
      myChangeManager = changeManager;
      myResultListManager = resultListManager;
      myWindowsHookManager = windowsHookManager;
      myOptionsManager = optionsManager;
      myLocalHistoryTreeModelBrowserDescriptor = localHistoryTreeModelBrowserDescriptor;
      myLifetime = lifetime;
      myContentLifetimes = new SequentialLifetimes(lifetime);
      myLocalHistoryManager = localHistoryManager;
      myDisplay = display;
      myFilteredHistory = filteredHistory;
      // InitializeComponent must run before ReloadContents, because that method assigns to
      // ContentControl, which the generated XAML code creates.
      InitializeComponent();

      // Reloads are routed through ExecuteOrQueue rather than called straight from the signal
      // handler, and they stop with the view's lifetime.
      display.ReloadContents.Advise(lifetime,
        args => locks.ExecuteOrQueue(lifetime, "ReloadContents", ReloadContents));

      // The first build happens here, since the signal only covers later changes.
      ReloadContents();
    }

    private void ReloadContents()
    {
      // This lifetime is taken before the branch, so switching to the disabled view also ends the
      // lifetime of any tree panel shown before.
      var contentLifetime = myContentLifetimes.Next();
      if (myLocalHistoryManager.IsLocalHistoryEnabled.Value)
      {
        // If the history is enabled, show the results
        ContentControl.Content = new LocalHistoryTreePanel(contentLifetime, myLocalHistoryTreeModelBrowserDescriptor, myEnvironment,
          myActionBarManager, myChangeManager, myResultListManager, myWindowsHookManager, myFilteredHistory);
      }
      else
      {
        // Show details of what is disabled and how to enable it
        ContentControl.Content = new LocalHistoryDisabledView(myDisplay, myOptionsManager);
      }
    }
  }
}
