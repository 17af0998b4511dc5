using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.QuickLists;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Templates;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates.SrcView.TemplateEditor
{
  /// <summary>
  /// The list of the templates of a settings layer, of one kind and (when chosen) one category, with the quick list of
  /// the scope category when the panel shows it; its selection makes the current filter, with the scope category chosen
  /// above the list.
  /// </summary>
  public class TemplatesFilterPanel : UserControl
  {
    public static readonly DataConstant<TemplateFilter> CurrentFilterDataConstant =
      new DataConstant<TemplateFilter>("TemplatesFilterPanel.CurrentFilter");

    public static readonly DataConstant<Template> SelectedTemplateDataConstant =
      new DataConstant<Template>("TemplatesFilterPanel.SelectedTemplate");

    private readonly TemplatesExplorerParams myParams;
    private readonly ListView myList;
    private IContextBoundSettingsStore myStore;
    private IScopeCategoryUIProvider myScopeCategoryUIProvider;
    private string myCategory;
    private Point? myDragStart;

    public TemplatesFilterPanel(Lifetime lifetime, TemplatesExplorerParams parameters, IProperty<bool> controlIsVisible)
    {
      myParams = parameters;
      myStore = parameters.InitialStore;
      SelectedTemplateChanged = new Signal<Template>(lifetime, "TemplatesFilterPanel.SelectedTemplateChanged");
      myList = new ListView
      {
        View = View.Details, Dock = DockStyle.Fill, FullRowSelect = true, HideSelection = false,
        CheckBoxes = parameters.ShowCheckboxes
      };
      myList.Columns.Add("Shortcut");
      myList.Columns.Add("Description");
      myList.SelectedIndexChanged += (sender, args) => SelectedTemplateChanged.Fire(GetSelectedTemplate());
      myList.MouseDown += (sender, args) => myDragStart = args.Button == MouseButtons.Left ? args.Location : (Point?) null;
      myList.MouseMove += OnListMouseMove;
      Controls.Add(myList);
      // The scope categories of the registered providers to choose from; the one chosen is the filter's, for which a
      // new template is made.
      var scopeCategories = new ComboBox {Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, FormattingEnabled = true};
      scopeCategories.Format += (sender, args) => args.Value = ((IScopeCategoryUIProvider) args.ListItem).MainPoint.GetType().Name;
      scopeCategories.Items.AddRange(Shell.Instance.GetComponents<IScopeCategoryUIProvider>().Cast<object>().ToArray());
      scopeCategories.SelectedIndexChanged += (sender, args) => ScopeCategoryUIProvider = (IScopeCategoryUIProvider) scopeCategories.SelectedItem;
      Controls.Add(scopeCategories);
      // The list is read again each time the panel is shown, so it follows the changes made while hidden.
      controlIsVisible?.Change.Advise(lifetime, visible =>
      {
        if (visible)
          Reload();
      });
      // The list follows the changes of the stored templates while the panel lives, unless told not to.
      if (parameters.ListenSettingsEvents)
      {
        StoredTemplatesProvider.Instance.Changed += Reload;
        lifetime.OnTermination(() => StoredTemplatesProvider.Instance.Changed -= Reload);
      }
      Reload();
    }

    /// <summary>Fires the one selected template (or none) as the selection changes.</summary>
    public Signal<Template> SelectedTemplateChanged { get; }

    public IContextBoundSettingsStore BoundSettingsStore
    {
      get => myStore;
      set
      {
        myStore = value;
        Reload();
      }
    }

    public IScopeCategoryUIProvider ScopeCategoryUIProvider
    {
      get => myScopeCategoryUIProvider;
      set
      {
        myScopeCategoryUIProvider = value;
        Reload();
      }
    }

    /// <summary>The category (tag) whose templates are shown; all when none.</summary>
    public string Category
    {
      get => myCategory;
      set
      {
        myCategory = value;
        Reload();
      }
    }

    public TemplateFilter GetCurrentFilter()
    {
      var selected = myList.SelectedItems.Cast<ListViewItem>().ToList();
      return new TemplateFilter(myStore, myParams.Applicability, myScopeCategoryUIProvider, myCategory,
        selected.Select(item => item.Tag).OfType<Template>().ToList(),
        selected.Select(item => item.Tag).OfType<TemplateReference>().Select(reference => reference.UID).ToList());
    }

    public Template GetSelectedTemplate() => GetCurrentFilter().SelectedTemplate;

    /// <summary>Puts the templates of the ids in the category, and stores them so.</summary>
    public void TagUids(IEnumerable<Guid> uids, string tag)
    {
      var uidSet = new HashSet<Guid>(uids);
      foreach (var template in StoredTemplatesProvider.Instance.EnumerateTemplates(myStore).Where(template => uidSet.Contains(template.UID)))
      {
        if (!template.Categories.Contains(tag))
          template.Categories.Add(tag);
        StoredTemplatesProvider.Instance.AddReplaceTemplate(myStore, template);
      }
      Reload();
    }

    /// <summary>Drops a drag of the selected templates that the mouse has begun.</summary>
    public void CancelDrag()
    {
      myDragStart = null;
    }

    private void OnListMouseMove(object sender, MouseEventArgs args)
    {
      if (myDragStart == null || args.Button != MouseButtons.Left)
        return;
      var dragRectangle = new Rectangle(myDragStart.Value - new Size(SystemInformation.DragSize.Width / 2, SystemInformation.DragSize.Height / 2), SystemInformation.DragSize);
      if (dragRectangle.Contains(args.Location))
        return;
      myDragStart = null;
      var templates = GetCurrentFilter().SelectedTemplates.ToArray();
      if (templates.Length > 0)
        myList.DoDragDrop(templates, DragDropEffects.Copy);
    }

    private void Reload()
    {
      myList.BeginUpdate();
      try
      {
        myList.Items.Clear();
        if (myStore == null)
          return;
        foreach (var template in StoredTemplatesProvider.Instance.EnumerateTemplates(myStore)
          .Where(template => template.Applicability.Contains(myParams.Applicability))
          .Where(template => string.IsNullOrEmpty(myCategory) || template.Categories.Contains(myCategory))
          .Where(template => myParams.RealScopePoints == null || template.ScopePoints.Any(point => myParams.RealScopePoints.Contains(point)))
          .OrderBy(template => template.Shortcut, StringComparer.OrdinalIgnoreCase))
          myList.Items.Add(new ListViewItem(new[] {template.Shortcut, template.Description}) {Tag = template});
        if (!myParams.UseQuicklist || myScopeCategoryUIProvider == null)
          return;
        // The quick list of the scope category follows, its entries named by the templates they refer to.
        var quickList = StoredTemplatesProvider.Instance.LoadQuickList(myStore, myScopeCategoryUIProvider.MainPoint.QuickListUID);
        var templates = StoredTemplatesProvider.Instance.EnumerateTemplates(myStore).ToDictionary(template => template.UID);
        foreach (var reference in quickList.TemplateReferences)
          myList.Items.Add(new ListViewItem(new[] {templates.TryGetValue(reference.UID, out var template) ? template.Shortcut : reference.UID.ToString(), "Quick list"}) {Tag = reference});
      }
      finally
      {
        myList.EndUpdate();
      }
    }
  }
}
