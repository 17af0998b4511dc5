using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.Settings.UserInterface;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Components.UIApplication;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.UI.Controls.TabStripView;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Storages;
using JetBrains.MelbeTra.LiveTemplates.VB.Context;
using JetBrains.PsiFeatures.UIInteractive.LiveTemplates.SrcView.TemplateEditor;
using JetBrains.PsiFeatures.UIInteractive.LiveTemplates.ToolWindow;
using JetBrains.PsiFeatures.UIInteractive.LiveTemplates.VB;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates.Tests
{
  /// <summary>The templates' explorer tab with its filter panel, its tool bar's actions run in the tab's data rules.</summary>
  [TestFixture]
  public class TemplatesExplorerTests
  {
    private LifetimeDefinition myLifetime;
    private ActionManager myActionManager;
    private TemplatesExplorerTabControl myTab;
    private TemplatesFilterPanel myPanel;
    private IDataContext myContext;
    private ComponentContainer myShell;
    private UIApplication myApplication;

    [SetUp]
    public void SetUp()
    {
      myLifetime = new LifetimeDefinition();
      myActionManager = new ActionManager();
      var shellLocks = new ShellLocks();
      myApplication = new UIApplication(shellLocks, LightTheming.Instance, new UIApplicationMainWindow());
      myShell = new ComponentContainer(myLifetime.Lifetime, "Shell").Register(myActionManager)
        .Register(new ActionBarManager(myActionManager)).Register(new StoragesLegacyHacks()).Register(shellLocks);
      MelbeTra.Resources.Shell.Shell.Start(myShell);
      var layers = new UserFriendlySettingsLayers(new SettingsStore());
      myTab = new TemplatesExplorerTabControl(myLifetime.Lifetime, WindowFrame.CreateDummyFrame(shellLocks), TemplateApplicability.NORMAL,
        layers, new Property<bool>("IsVisible", true), myApplication);
      myContext = myActionManager.DataContexts.CreateWithDataRules(myLifetime.Lifetime, myTab.GetDataRules());
      myPanel = myContext.GetData(TemplatesExplorerTabControl.TemplatesFilterPanelDataConstant);
    }

    [TearDown]
    public void TearDown()
    {
      foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList())
        form.Close();
      myTab.Dispose();
      myLifetime.Terminate();
    }

    /// <summary>The tool bar's handler of the type, as the action system makes it from the tool bar group.</summary>
    private IExecutableAction ToolbarAction<T>()
    {
      var toolbar = (IActionGroupDef) myActionManager.Defs.GetActionDefById("LiveTemplatesToolWindow.Toolbar");
      var def = ((ActionDefs.ActionGroupDef) toolbar).RawChildren.Cast<ActionDefs.ActionDef>().Single(child => child.HandlerType == typeof(T));
      return (IExecutableAction) System.Activator.CreateInstance(def.HandlerType);
    }

    private bool Run(IExecutableAction action)
    {
      if (!action.Update(myContext, new ActionPresentation(), () => false))
        return false;
      action.Execute(myContext, () => { });
      return true;
    }

    /// <summary>Types the shortcut and text into the template editor opened last and saves.</summary>
    private static void EditAndSave(string shortcut, string text)
    {
      var editor = System.Windows.Forms.Application.OpenForms.Cast<Form>().Last();
      editor.Controls["Shortcut"].Text = shortcut;
      editor.Controls["Text"].Text = text;
      ((Button) editor.Controls["Save"]).PerformClick();
    }

    [Test]
    public void NewTemplateOfTheScopeCategoryIsEditedInTheCategoryAndListed()
    {
      Assert.That(Run(ToolbarAction<CreateTemplateActionHandler>()), Is.False, "a new template needs a scope category");
      myPanel.ScopeCategoryUIProvider = new VBScopeCategoryUIProvider();
      myPanel.Category = "Loops";

      Assert.That(Run(ToolbarAction<CreateTemplateActionHandler>()), Is.True);
      Assert.That(StoredTemplatesProvider.Instance.EnumerateTemplates(myPanel.BoundSettingsStore), Is.Empty);
      EditAndSave("for", "for ($I$) {$END$}");

      var template = StoredTemplatesProvider.Instance.EnumerateTemplates(myPanel.BoundSettingsStore).Single();
      Assert.That(template.Shortcut, Is.EqualTo("for"));
      Assert.That(template.Text, Is.EqualTo("for ($I$) {$END$}"));
      Assert.That(template.Applicability, Is.EqualTo(new[] {TemplateApplicability.NORMAL}));
      Assert.That(template.Categories, Is.EqualTo(new[] {"Loops"}));
      Assert.That(template.ScopePoints.Single(), Is.InstanceOf<InVBFile>());
      Assert.That(((ListView) myPanel.Controls[0]).Items.Cast<ListViewItem>().Select(item => item.Tag), Is.EqualTo(new[] {template}));
    }

    [Test]
    public void ClonedTemplateIsACopyUnderANewIdStoredBesideTheOriginal()
    {
      myPanel.ScopeCategoryUIProvider = new VBScopeCategoryUIProvider();
      Run(ToolbarAction<CreateTemplateActionHandler>());
      EditAndSave("for", "for");
      var original = StoredTemplatesProvider.Instance.EnumerateTemplates(myPanel.BoundSettingsStore).Single();
      var list = (ListView) myPanel.Controls[0];
      list.Handle.ToString();
      list.Items[0].Selected = true;

      Assert.That(Run(new CloneTemplateActionHandler()), Is.True);
      Assert.That(System.Windows.Forms.Application.OpenForms.Cast<Form>().Last().Controls["Shortcut"].Text, Is.EqualTo("for"));
      EditAndSave("fore", "foreach");

      var clone = StoredTemplatesProvider.Instance.EnumerateTemplates(myPanel.BoundSettingsStore).Single(stored => stored != original);
      Assert.That(clone.UID, Is.Not.EqualTo(original.UID));
      Assert.That(new[] {original.Shortcut, original.Text, clone.Shortcut, clone.Text}, Is.EqualTo(new[] {"for", "for", "fore", "foreach"}));
      Assert.That(StoredTemplatesProvider.Instance.EnumerateTemplates(myPanel.BoundSettingsStore), Is.EquivalentTo(new[] {original, clone}));
    }

    [Test]
    public void EditedTemplateIsSavedInPlaceWithTheEdit()
    {
      myPanel.ScopeCategoryUIProvider = new VBScopeCategoryUIProvider();
      Run(ToolbarAction<CreateTemplateActionHandler>());
      EditAndSave("for", "for");
      var list = (ListView) myPanel.Controls[0];
      list.Handle.ToString();
      list.Items[0].Selected = true;

      Assert.That(Run(new EditTemplateActionHandler()), Is.True);
      EditAndSave("for", "for ($I$)");

      var template = StoredTemplatesProvider.Instance.EnumerateTemplates(myPanel.BoundSettingsStore).Single();
      Assert.That(template.Text, Is.EqualTo("for ($I$)"));
    }

    [Test]
    public void ToolWindowShowsTheLiveSurroundAndFileTemplatesTabs()
    {
      var manager = new ToolWindowManager();
      var descriptor = new LiveTemplatesToolWindowDescriptor();
      myShell.Register(manager).Register(descriptor).Register(new SettingsStore()).Register(myApplication);
      myShell.Create(typeof(LiveTemplatesToolWindowDescriptor).Assembly.GetType("JetBrains.PsiFeatures.UIInteractive.LiveTemplates.ToolWindow.LiveTemplatesToolWindow"));

      var instance = manager.Classes[descriptor].Show(true);

      var strip = (TabStripView) ((EitherControl) instance.Content).Control;
      Assert.That(strip.ViewModel.Items.Select(item => item.Header), Is.EqualTo(new[] {"Live Templates", "Surround Templates", "File Templates"}));
      Assert.That(strip.ViewModel.SelectedItem, Is.SameAs(strip.ViewModel.Items.First()));
      Assert.That(strip.ViewModel.Items.Select(item => item.Content), Is.All.InstanceOf<TemplatesExplorerTabControl>());
    }
  }
}
