/*
 * Hosts an IGraph on a canvas. The control owns the graph, its selection model, a drawer that
 * renders the graph into the content group, and three paint managers for selection, highlight and
 * focus, all kept as dependency properties whose getters create a default on first read. Each
 * property-changed callback detaches the old object, wires the new one to the current graph and
 * selection, then raises a matching changed event. Canvas object groups are created lazily and
 * ordered relative to each other, and group providers hand those groups to the paint managers.
 * Clipboard, undo, fit and zoom commands are bound per class and resolve their targets through
 * these properties, and two lookup links expose the same objects by type.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Win32;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Licensing;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.GraphML;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;
using Window = System.Windows.Window;

namespace zaldaNia.jalsaTro.UI
{
  /// <summary>
  /// A <see cref="CanvasControl"/> for visualizing <see cref="IGraph"/> instances.
  /// </summary>
  [Obfuscation(ApplyToMembers = false, StripAfterObfuscation = false, Exclude = true)]
  [LicenseProvider(typeof(CanvasLicenseProvider))]
  public partial class GraphControl : CanvasControl
  {
    static partial void RegisterFileCommands();

    /// <summary>
    /// Mirrors the content host's IsKeyboardFocused through a binding. Its DataContext is swapped
    /// in OnApplyTemplate whenever the template supplies a new host, and each change it reports is
    /// forwarded to FocusPaintManager.Focused.
    /// </summary>
    private readonly BoundValueElement<bool> keyboardFocusElement;

    /// <summary>
    /// The item the focus paint manager marks. It binds two-way by default, and every change first
    /// updates FocusPaintManager.FocusedItem and then raises the bubbling CurrentItemChanged routed
    /// event.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty CurrentItemProperty;
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly RoutedEvent CurrentItemChangedEvent;
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly RoutedUICommand SetCurrentItemCommand;


    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly DependencyProperty SelectionPaintManagerProperty;
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly DependencyProperty HighlightPaintManagerProperty;
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly DependencyProperty FocusPaintManagerProperty;
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly DependencyProperty GraphModelManagerProperty;

    /// <summary>
    /// Backing fields for the lazily created canvas object groups. Each stays null until its
    /// property is first read, and a null assigned through a setter makes the next read create a
    /// fresh group.
    /// </summary>
    private ICanvasObjectGroup contentGroup;
    private ICanvasObjectGroup highlightGroup;
    private ICanvasObjectGroup focusGroup;
    private ICanvasObjectGroup selectionGroup;
    private ICanvasObjectGroup inputModeGroup;
    private ICanvasObjectGroup backgroundGroup;

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly DependencyProperty GraphProperty;
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly DependencyProperty SelectionProperty;
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly RoutedUICommand FitGraphBoundsCommand;
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly DependencyProperty FileOperationsEnabledProperty;
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly DependencyProperty UndoabilityEnabledProperty;
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly DependencyProperty ClipboardEnabledProperty;
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly DependencyProperty ClipboardProperty;

    /// <summary>
    /// Carries out Cut, Copy and Paste. It is an ItemSelectionMode, so the items it selects go into
    /// the control's Selection.
    /// </summary>
    private readonly ItemInputMode itemInputMode;

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly RoutedUICommand ZoomToCurrentItemCommand;

    public GraphControl()
    {
      // InputModeLookup joins the chain the base class uses for input mode contexts, so input
      // modes can resolve hit enumerators, the graph, the selection and the undo engine by type.
      InputModeContextLookupChain.Add(new InputModeLookup(this));
      // ModelLookup is appended only when the base lookup returns a LookupChain; with any other
      // result this step is skipped and the control's own lookup gains no model types.
      var lookupChain = base.Lookup(typeof(LookupChain)) as LookupChain;
      if (lookupChain != null)
      {
        lookupChain.Add(new ModelLookup(this));
      }
      // GetContentHost can still be null here because no template has been applied yet.
      // OnApplyTemplate later points the element's DataContext at the real host, and the
      // IsKeyboardFocused binding path resolves against that DataContext.
      keyboardFocusElement = new BoundValueElement<bool>(GetContentHost(), new Binding(UIElement.IsKeyboardFocusedProperty.Name));
      keyboardFocusElement.AddValueChangedHandler(OnKeyboardFocusChanged);
      // The mode is installed with its own CanvasInputModeContext, so its lookups for
      // PasteSupport, IGraph and ISelectionModel are answered from this control's live properties.
      var selectionMode = new ItemSelectionMode(this);
      ((InputModeBase)selectionMode).Install(new CanvasInputModeContext(this));
      // No item is filtered out: every item the mode offers may be selected.
      selectionMode.SetSelectablePredicate(item => true);
      itemInputMode = selectionMode;
    }

    /// <summary>
    /// Reading FocusPaintManager creates the default manager if none exists yet, so a focus change
    /// that arrives before BeginInit still lands on a manager.
    /// </summary>
    private void OnKeyboardFocusChanged(object sender, ValueChangedEventArgs<bool> e)
    {
      FocusPaintManager.Focused = e.NewValue;
    }

    /// <summary>
    /// The host is captured before and after the base call, so the focus binding is rebound only
    /// when the template actually replaced it. Focused is then resynchronized in every case, and it
    /// becomes false while there is no host.
    /// </summary>
    public override void OnApplyTemplate()
    {
      CanvasContentHost oldHost = GetContentHost();
      base.OnApplyTemplate();
      CanvasContentHost newHost = GetContentHost();
      if (oldHost != newHost)
      {
        keyboardFocusElement.DataContext = newHost;
      }
      FocusPaintManager.Focused = newHost != null && newHost.IsKeyboardFocused;
    }

    /// <summary>
    /// Each check reads the property through its getter, and every one of these getters creates and
    /// stores a default when the value is unset. After this call the graph, selection, drawer, all
    /// three paint managers and the clipboard therefore exist. Graph comes first because
    /// CreateSelection and CreateSelectionPaintManager both read it.
    /// </summary>
    public override void BeginInit()
    {
      base.BeginInit();
      if (Graph == null)
      {
        Graph = CreateGraph();
      }
      if (Selection == null)
      {
        Selection = CreateSelection();
      }
      if (GraphModelManager == null)
      {
        GraphModelManager = CreateGraphModelManager();
      }
      if (SelectionPaintManager == null)
      {
        SelectionPaintManager = CreateSelectionPaintManager();
      }
      if (HighlightPaintManager == null)
      {
        HighlightPaintManager = CreateHighlightPaintManager();
      }
      if (FocusPaintManager == null)
      {
        FocusPaintManager = CreateFocusPaintManager();
      }
      if (Clipboard == null)
      {
        Clipboard = CreateClipboard();
      }
    }

    /// <summary>
    /// The overridable hook runs before the routed event is raised, so FocusedItem already matches
    /// the new item when CurrentItemChanged handlers run.
    /// </summary>
    private static void OnCurrentItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = (GraphControl)d;
      control.OnCurrentItemChanged((IModelItem)e.OldValue, (IModelItem)e.NewValue);
      var args = new RoutedPropertyChangedEventArgs<IModelItem>((IModelItem)e.OldValue, (IModelItem)e.NewValue, CurrentItemChangedEvent);
      control.RaiseEvent(args);
    }

    protected virtual void OnCurrentItemChanged(IModelItem oldItem, IModelItem newItem)
    {
      FocusPaintManager.FocusedItem = newItem;
    }

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public IModelItem CurrentItem
    {
      get { return (IModelItem)GetValue(CurrentItemProperty); }
      set { SetValue(CurrentItemProperty, value); }
    }

    /// <summary>
    /// The event uses bubbling routing, so ancestors of the control can handle it as well.
    /// </summary>
    public event RoutedPropertyChangedEventHandler<IModelItem> CurrentItemChanged
    {
      add { AddHandler(CurrentItemChangedEvent, value); }
      remove { RemoveHandler(CurrentItemChangedEvent, value); }
    }

    /// <summary>
    /// Only a non-null IModelItem parameter is applied and marks the event handled. Any other
    /// parameter, including null, leaves CurrentItem unchanged and lets the command keep routing.
    /// </summary>
    private static void OnSetCurrentItemExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var control = sender as GraphControl;
      if (control != null)
      {
        var item = e.Parameter as IModelItem;
        if (item != null)
        {
          control.CurrentItem = item;
          e.Handled = true;
        }
      }
    }

    /// <summary>
    /// Registers the dependency properties, the routed event and the command bindings once per
    /// type. The bindings are class-wide, so every GraphControl instance handles these commands
    /// without instance bindings.
    /// </summary>
    static GraphControl()
    {
      CurrentItemProperty = DependencyProperty.Register("CurrentItem", typeof(IModelItem), typeof(GraphControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnCurrentItemPropertyChanged));
      SelectionPaintManagerProperty = DependencyProperty.Register("SelectionPaintManager", typeof(SelectionInstaller<IModelItem>), typeof(GraphControl), new FrameworkPropertyMetadata(null, OnSelectionPaintManagerPropertyChanged));
      HighlightPaintManagerProperty = DependencyProperty.Register("HighlightPaintManager", typeof(SelectionInputMode<IModelItem>), typeof(GraphControl), new FrameworkPropertyMetadata(null, OnHighlightPaintManagerPropertyChanged));
      FocusPaintManagerProperty = DependencyProperty.Register("FocusPaintManager", typeof(FocusHighlightModel<IModelItem>), typeof(GraphControl), new FrameworkPropertyMetadata(null, OnFocusPaintManagerPropertyChanged));
      GraphModelManagerProperty = DependencyProperty.Register("GraphModelManager", typeof(GroupedGraphDrawer), typeof(GraphControl), new FrameworkPropertyMetadata(null, OnGraphModelManagerPropertyChanged));
      GraphProperty = DependencyProperty.Register("Graph", typeof(IGraph), typeof(GraphControl), new FrameworkPropertyMetadata(null, OnGraphPropertyChanged));
      SelectionProperty = DependencyProperty.Register("Selection", typeof(ISelectionModel), typeof(GraphControl), new FrameworkPropertyMetadata(null, OnSelectionPropertyChanged));
      // FileOperationsEnabled defaults to false, while UndoabilityEnabled and ClipboardEnabled
      // default to true. All three change callbacks only ask WPF to requery CanExecute.
      FileOperationsEnabledProperty = DependencyProperty.Register("FileOperationsEnabled", typeof(bool), typeof(GraphControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, OnFileOperationsEnabledChanged));
      UndoabilityEnabledProperty = DependencyProperty.Register("UndoabilityEnabled", typeof(bool), typeof(GraphControl), new FrameworkPropertyMetadata(true, OnUndoabilityEnabledChanged));
      ClipboardEnabledProperty = DependencyProperty.Register("ClipboardEnabled", typeof(bool), typeof(GraphControl), new FrameworkPropertyMetadata(true, OnClipboardEnabledChanged));
      // Clipboard has no change callback, so replacing it notifies nothing. Its getter still
      // creates a default on demand.
      ClipboardProperty = DependencyProperty.Register("Clipboard", typeof(PasteSupport), typeof(GraphControl), new FrameworkPropertyMetadata((PropertyChangedCallback)null));
      // Fit operations on this control default to a margin of 10 on every side instead of the base
      // metadata value.
      FitContentViewMarginsProperty.OverrideMetadata(typeof(GraphControl), new FrameworkPropertyMetadata(new InsetsD(10)));
      CurrentItemChangedEvent = EventManager.RegisterRoutedEvent("CurrentItemChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<IModelItem>), typeof(GraphControl));
      DefaultStyleKeyProperty.OverrideMetadata(typeof(GraphControl), new FrameworkPropertyMetadata(typeof(GraphControl)));
      System.Windows.Controls.Control.TemplateProperty.OverrideMetadata(typeof(GraphControl), new FrameworkPropertyMetadata(CreateControlTemplate(typeof(GraphControl))));

      // SetCurrentItem, FitGraphBounds and ZoomToCurrentItem are created here and bound to static
      // handlers that cast the sender back to GraphControl.
      SetCurrentItemCommand = CommandFactory.Create("SetCurrentItem", typeof(GraphControl));
      CommandManager.RegisterClassCommandBinding(typeof(GraphControl), new CommandBinding(SetCurrentItemCommand, OnSetCurrentItemExecuted));
      FitGraphBoundsCommand = CommandFactory.Create("FitGraphBounds", typeof(GraphControl));
      CommandManager.RegisterClassCommandBinding(typeof(GraphControl), new CommandBinding(FitGraphBoundsCommand, OnFitGraphBoundsExecuted));
      ZoomToCurrentItemCommand = CommandFactory.Create("ZoomToCurrentItem", typeof(GraphControl));
      CommandManager.RegisterClassCommandBinding(typeof(GraphControl), new CommandBinding(ZoomToCurrentItemCommand, OnZoomToCurrentItemExecuted, CanExecuteZoomToCurrentItem));
      // The file commands (open, save, save as) are registered where the GraphML input and output is.
      RegisterFileCommands();
      // The standard clipboard and undo commands get CanExecute handlers that answer only while
      // the matching feature switch is on.
      CommandManager.RegisterClassCommandBinding(typeof(GraphControl), new CommandBinding(ApplicationCommands.Cut, OnCutExecuted, CanExecuteCut));
      CommandManager.RegisterClassCommandBinding(typeof(GraphControl), new CommandBinding(ApplicationCommands.Paste, OnPasteExecuted, CanExecutePaste));
      CommandManager.RegisterClassCommandBinding(typeof(GraphControl), new CommandBinding(ApplicationCommands.Copy, OnCopyExecuted, CanExecuteCopy));
      CommandManager.RegisterClassCommandBinding(typeof(GraphControl), new CommandBinding(ApplicationCommands.Undo, OnUndoExecuted, CanExecuteUndo));
      CommandManager.RegisterClassCommandBinding(typeof(GraphControl), new CommandBinding(ApplicationCommands.Redo, OnRedoExecuted, CanExecuteRedo));
    }


    #region Clipboard and undo commands

    /// <summary>
    /// When the sender is not a GraphControl or the clipboard is disabled, Handled is set to false
    /// and CanExecute keeps its default, so the query can route on to other bindings. Cut needs an
    /// editable control and at least one selected item. For example, an empty selection gives false
    /// even with ClipboardEnabled on.
    /// </summary>
    private static void CanExecuteCut(object sender, CanExecuteRoutedEventArgs e)
    {
      var control = sender as GraphControl;
      if (control != null && control.ClipboardEnabled)
      {
        e.CanExecute = control.Editable && control.Selection.Count > 0;
        e.Handled = true;
        return;
      }
      e.Handled = false;
    }

    /// <summary>
    /// Delegates to the virtual Cut. The only gating on Editable and on the selection lives in
    /// CanExecuteCut.
    /// </summary>
    private static void OnCutExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var control = sender as GraphControl;
      if (control != null)
      {
        control.Cut();
        e.Handled = true;
      }
    }

    /// <summary>
    /// Copy only needs a non-empty selection, so it stays available on a control that isn't
    /// editable.
    /// </summary>
    private static void CanExecuteCopy(object sender, CanExecuteRoutedEventArgs e)
    {
      var control = sender as GraphControl;
      if (control != null && control.ClipboardEnabled)
      {
        e.CanExecute = control.Selection.Count > 0;
        e.Handled = true;
        return;
      }
      e.Handled = false;
    }

    private static void OnCopyExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var control = sender as GraphControl;
      if (control != null)
      {
        control.Copy();
        e.Handled = true;
      }
    }

    /// <summary>
    /// Paste needs an editable control and a PasteSupport that does not report Empty. Reading
    /// Clipboard creates a default PasteSupport when none is set.
    /// </summary>
    private static void CanExecutePaste(object sender, CanExecuteRoutedEventArgs e)
    {
      var control = sender as GraphControl;
      if (control != null && control.ClipboardEnabled)
      {
        e.CanExecute = control.Editable && !control.Clipboard.Empty;
        e.Handled = true;
        return;
      }
      e.Handled = false;
    }

    private static void OnPasteExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var control = sender as GraphControl;
      if (control != null)
      {
        control.Paste();
        e.Handled = true;
      }
    }

    /// <summary>
    /// Redo and undo depend on UndoabilityEnabled and on the UndoEngine returned by the graph's
    /// lookup. With no engine the answer is false, but the query is still marked handled.
    /// </summary>
    private static void CanExecuteRedo(object sender, CanExecuteRoutedEventArgs e)
    {
      var control = sender as GraphControl;
      if (control != null && control.UndoabilityEnabled)
      {
        e.CanExecute = control.CanRedo();
        e.Handled = true;
        return;
      }
      e.Handled = false;
    }

    /// <summary>
    /// Redo checks CanRedo again itself, so invoking the command with nothing to redo does nothing.
    /// </summary>
    private static void OnRedoExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var control = sender as GraphControl;
      if (control != null)
      {
        control.Redo();
        e.Handled = true;
      }
    }

    private static void CanExecuteUndo(object sender, CanExecuteRoutedEventArgs e)
    {
      var control = sender as GraphControl;
      if (control != null && control.UndoabilityEnabled)
      {
        e.CanExecute = control.CanUndo();
        e.Handled = true;
        return;
      }
      e.Handled = false;
    }

    /// <summary>
    /// Undo likewise returns without effect when there is no engine or nothing to undo.
    /// </summary>
    private static void OnUndoExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var control = sender as GraphControl;
      if (control != null)
      {
        control.Undo();
        e.Handled = true;
      }
    }

    #endregion

    #region Paint managers

    /// <summary>
    /// Forwards both values, cast to SelectionInstaller, to the overridable hook. WPF has already
    /// stored the new value when this callback runs, so reading SelectionPaintManager inside the
    /// hook returns it.
    /// </summary>
    private static void OnSelectionPaintManagerPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = (GraphControl)d;
      control.OnSelectionPaintManagerUpdated((SelectionInstaller<IModelItem>)e.OldValue, (SelectionInstaller<IModelItem>)e.NewValue);
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public SelectionInstaller<IModelItem> SelectionPaintManager
    {
      // A missing manager is created, stored and read back from the property. The returned
      // instance is therefore the one the change callback has already wired to the graph and
      // selection. Setting null throws ArgumentNullException.
      get
      {
        var manager = GetValue(SelectionPaintManagerProperty) as SelectionInstaller<IModelItem>;
        if (manager == null)
        {
          SetValue(SelectionPaintManagerProperty, CreateSelectionPaintManager());
          return (SelectionInstaller<IModelItem>)GetValue(SelectionPaintManagerProperty);
        }
        return manager;
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        SetValue(SelectionPaintManagerProperty, value);
      }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event DependencyPropertyChangedEventHandler SelectionPaintManagerChanged;

    /// <summary>
    /// Detaches the old manager from the collection and selection models before attaching the new
    /// one. GetValue is used instead of the Graph and Selection getters, so installing a manager
    /// does not itself create a default graph or selection. An unset model stays null on the new
    /// manager until OnGraphUpdated or OnSelectionUpdated supplies it.
    /// </summary>
    protected virtual void OnSelectionPaintManagerUpdated(SelectionInstaller<IModelItem> oldSelectionPaintManager, SelectionInstaller<IModelItem> newSelectionPaintManager)
    {
      if (oldSelectionPaintManager != null)
      {
        oldSelectionPaintManager.Model = null;
        oldSelectionPaintManager.SelectionModel = null;
      }
      if (newSelectionPaintManager != null)
      {
        if (GetValue(GraphProperty) != null)
        {
          newSelectionPaintManager.Model = Graph.CollectionModel;
        }
        if (GetValue(SelectionProperty) != null)
        {
          newSelectionPaintManager.SelectionModel = Selection;
        }
      }
      // The handler is copied to a local before the null check, so an unsubscribe on another
      // thread between the check and the call cannot leave a null delegate to invoke.
      var handler = SelectionPaintManagerChanged;
      if (handler != null)
      {
        handler(this, new DependencyPropertyChangedEventArgs(SelectionPaintManagerProperty, oldSelectionPaintManager, newSelectionPaintManager));
      }
    }

    /// <summary>
    /// Builds a manager already bound to the graph's collection model and to the selection; reading
    /// Graph and Selection here creates them if they are unset. The group provider sends this
    /// manager's canvas objects to SelectionGroup.
    /// </summary>
    [NotNull]
    protected virtual SelectionInstaller<IModelItem> CreateSelectionPaintManager()
    {
      return new SelectionInstaller<IModelItem>(this, Graph.CollectionModel, Selection)
      {
        GroupProvider = CreateSelectionGroupProvider<IModelItem>()
      };
    }

    private static void OnHighlightPaintManagerPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = (GraphControl)d;
      control.OnHighlightPaintManagerUpdated((SelectionInputMode<IModelItem>)e.OldValue, (SelectionInputMode<IModelItem>)e.NewValue);
    }

    [NotNull]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public SelectionInputMode<IModelItem> HighlightPaintManager
    {
      get
      {
        var manager = GetValue(HighlightPaintManagerProperty) as SelectionInputMode<IModelItem>;
        if (manager == null)
        {
          SetValue(HighlightPaintManagerProperty, CreateHighlightPaintManager());
          return (SelectionInputMode<IModelItem>)GetValue(HighlightPaintManagerProperty);
        }
        return manager;
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        SetValue(HighlightPaintManagerProperty, value);
      }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event DependencyPropertyChangedEventHandler HighlightPaintManagerChanged;

    /// <summary>
    /// Only raises HighlightPaintManagerChanged. Unlike the selection manager, nothing on the old
    /// or new highlight manager is rewired here.
    /// </summary>
    protected virtual void OnHighlightPaintManagerUpdated(SelectionInputMode<IModelItem> oldHighlightPaintManager, SelectionInputMode<IModelItem> newHighlightPaintManager)
    {
      var handler = HighlightPaintManagerChanged;
      if (handler != null)
      {
        handler(this, new DependencyPropertyChangedEventArgs(HighlightPaintManagerProperty, oldHighlightPaintManager, newHighlightPaintManager));
      }
    }

    [NotNull]
    protected virtual SelectionInputMode<IModelItem> CreateHighlightPaintManager()
    {
      return new SelectionInputMode<IModelItem>(this)
      {
        GroupProvider = CreateHighlightGroupProvider<IModelItem>()
      };
    }

    private static void OnFocusPaintManagerPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = (GraphControl)d;
      control.OnFocusPaintManagerUpdated((FocusHighlightModel<IModelItem>)e.OldValue, (FocusHighlightModel<IModelItem>)e.NewValue);
    }

    [NotNull]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public FocusHighlightModel<IModelItem> FocusPaintManager
    {
      get
      {
        var manager = GetValue(FocusPaintManagerProperty) as FocusHighlightModel<IModelItem>;
        if (manager == null)
        {
          SetValue(FocusPaintManagerProperty, CreateFocusPaintManager());
          return (FocusHighlightModel<IModelItem>)GetValue(FocusPaintManagerProperty);
        }
        return manager;
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        SetValue(FocusPaintManagerProperty, value);
      }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event DependencyPropertyChangedEventHandler FocusPaintManagerChanged;

    /// <summary>
    /// Raises FocusPaintManagerChanged before syncing the new manager's Focused flag with the
    /// content host, so handlers see the new manager before that sync. A missing host counts as
    /// unfocused.
    /// </summary>
    protected virtual void OnFocusPaintManagerUpdated(FocusHighlightModel<IModelItem> oldFocusPaintManager, FocusHighlightModel<IModelItem> newFocusPaintManager)
    {
      var handler = FocusPaintManagerChanged;
      if (handler != null)
      {
        handler(this, new DependencyPropertyChangedEventArgs(FocusPaintManagerProperty, oldFocusPaintManager, newFocusPaintManager));
      }
      if (newFocusPaintManager != null)
      {
        CanvasContentHost host = GetContentHost();
        newFocusPaintManager.Focused = host != null && host.IsKeyboardFocused;
      }
    }

    /// <summary>
    /// Built with a provider that puts its canvas objects into FocusGroup.
    /// </summary>
    [NotNull]
    protected virtual FocusHighlightModel<IModelItem> CreateFocusPaintManager()
    {
      return new FocusHighlightModel<IModelItem>(this)
      {
        GroupProvider = CreateFocusGroupProvider<IModelItem>()
      };
    }

    private static void OnGraphModelManagerPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = (GraphControl)d;
      control.OnGraphModelManagerUpdated((GroupedGraphDrawer)e.OldValue, (GroupedGraphDrawer)e.NewValue);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [NotNull]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public GroupedGraphDrawer GraphModelManager
    {
      get
      {
        var manager = GetValue(GraphModelManagerProperty) as GroupedGraphDrawer;
        if (manager == null)
        {
          SetValue(GraphModelManagerProperty, CreateGraphModelManager());
          return (GroupedGraphDrawer)GetValue(GraphModelManagerProperty);
        }
        return manager;
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        SetValue(GraphModelManagerProperty, value);
      }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event DependencyPropertyChangedEventHandler GraphModelManagerChanged;

    /// <summary>
    /// The old drawer is released by clearing its graph. The new one is pointed at the current
    /// graph, which the Graph getter creates if unset.
    /// </summary>
    protected virtual void OnGraphModelManagerUpdated(GroupedGraphDrawer oldGraphModelManager, GroupedGraphDrawer newGraphModelManager)
    {
      if (oldGraphModelManager != null)
      {
        oldGraphModelManager.Graph = null;
      }
      if (newGraphModelManager != null)
      {
        newGraphModelManager.Graph = Graph;
      }
      var handler = GraphModelManagerChanged;
      if (handler != null)
      {
        handler(this, new DependencyPropertyChangedEventArgs(GraphModelManagerProperty, oldGraphModelManager, newGraphModelManager));
      }
    }

    [NotNull]
    protected virtual GroupedGraphDrawer CreateGraphModelManager()
    {
      return new GroupedGraphDrawer(this, ContentGroup);
    }

    #endregion

    #region Canvas object groups

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ICanvasObjectGroup ContentGroup
    {
      // The group is created and stored in the field inside the argument list, so the hook
      // receives null as the old value and the new group. The setter uses the same form: C#
      // evaluates the first argument before the assignment in the second, so with A stored and B
      // assigned the hook gets (A, B). Assigning null is allowed and makes the next read create a
      // new group.
      get
      {
        if (contentGroup == null)
        {
          OnContentGroupUpdated(null, contentGroup = CreateContentGroup());
        }
        return contentGroup;
      }
      set
      {
        if (contentGroup != value)
        {
          OnContentGroupUpdated(contentGroup, contentGroup = value);
        }
      }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event PropertyChangedEventHandler ContentGroupChanged;

    /// <summary>
    /// Raises a PropertyChangedEventArgs that names the property; the old and new groups are passed
    /// only to overrides of this hook.
    /// </summary>
    protected virtual void OnContentGroupUpdated(ICanvasObjectGroup oldContentGroup, ICanvasObjectGroup newContentGroup)
    {
      var handler = ContentGroupChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs("ContentGroup"));
      }
    }

    /// <summary>
    /// A plain group with no ordering request, unlike the groups that are placed relative to it
    /// below.
    /// </summary>
    protected virtual ICanvasObjectGroup CreateContentGroup()
    {
      return CreateGroup();
    }

    /// <summary>
    /// The provider returned here hands out ContentGroup as it is at the time of each request, so a
    /// group replaced later is used from the next request on.
    /// </summary>
    public ICanvasObjectGroupProvider<T> CreateContentGroupProvider<T>()
    {
      return new ContentGroupProvider<T>();
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ICanvasObjectGroup HighlightGroup
    {
      // Same lazy create-and-notify pattern as ContentGroup; see CreateHighlightGroup for the
      // groups one read can create.
      get
      {
        if (highlightGroup == null)
        {
          OnHighlightGroupUpdated(null, highlightGroup = CreateHighlightGroup());
        }
        return highlightGroup;
      }
      set
      {
        if (highlightGroup != value)
        {
          OnHighlightGroupUpdated(highlightGroup, highlightGroup = value);
        }
      }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ICanvasObjectGroup FocusGroup
    {
      get
      {
        if (focusGroup == null)
        {
          OnFocusGroupUpdated(null, focusGroup = CreateFocusGroup());
        }
        return focusGroup;
      }
      set
      {
        if (focusGroup != value)
        {
          OnFocusGroupUpdated(focusGroup, focusGroup = value);
        }
      }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event PropertyChangedEventHandler FocusGroupChanged;

    protected virtual void OnFocusGroupUpdated(ICanvasObjectGroup oldFocusGroup, ICanvasObjectGroup newFocusGroup)
    {
      var handler = FocusGroupChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs("FocusGroup"));
      }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event PropertyChangedEventHandler HighlightGroupChanged;

    protected virtual void OnHighlightGroupUpdated(ICanvasObjectGroup oldHighlightGroup, ICanvasObjectGroup newHighlightGroup)
    {
      var handler = HighlightGroupChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs("HighlightGroup"));
      }
    }

    /// <summary>
    /// Creating the highlight group reads SelectionGroup, which in turn reads ContentGroup. The
    /// first read of HighlightGroup can therefore create up to three groups, each ordered after the
    /// one it depends on.
    /// </summary>
    protected virtual ICanvasObjectGroup CreateHighlightGroup()
    {
      ICanvasObjectGroup group = CreateGroup();
      group.After(SelectionGroup);
      return group;
    }

    /// <summary>
    /// Placed before the highlight group. Reading HighlightGroup here can first create the
    /// highlight, selection and content groups, so one read of FocusGroup may create four groups.
    /// </summary>
    protected virtual ICanvasObjectGroup CreateFocusGroup()
    {
      ICanvasObjectGroup group = CreateGroup();
      group.Before(HighlightGroup);
      return group;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public ICanvasObjectGroup SelectionGroup
    {
      get
      {
        if (selectionGroup == null)
        {
          OnSelectionGroupUpdated(null, selectionGroup = CreateSelectionGroup());
        }
        return selectionGroup;
      }
      set
      {
        if (selectionGroup != value)
        {
          OnSelectionGroupUpdated(selectionGroup, selectionGroup = value);
        }
      }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event PropertyChangedEventHandler SelectionGroupChanged;

    protected virtual void OnSelectionGroupUpdated(ICanvasObjectGroup oldSelectionGroup, ICanvasObjectGroup newSelectionGroup)
    {
      var handler = SelectionGroupChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs("SelectionGroup"));
      }
    }

    /// <summary>
    /// Ordered after ContentGroup, which is created here if it does not exist yet.
    /// </summary>
    protected virtual ICanvasObjectGroup CreateSelectionGroup()
    {
      ICanvasObjectGroup group = CreateGroup();
      group.After(ContentGroup);
      return group;
    }

    /// <summary>
    /// The selection, highlight and focus provider factories are virtual, and the default paint
    /// managers get their providers from them, so overriding one changes where that manager draws.
    /// </summary>
    public virtual ICanvasObjectGroupProvider<T> CreateSelectionGroupProvider<T>()
    {
      return new SelectionGroupProvider<T>();
    }

    public virtual ICanvasObjectGroupProvider<T> CreateHighlightGroupProvider<T>()
    {
      return new HighlightGroupProvider<T>();
    }

    public virtual ICanvasObjectGroupProvider<T> CreateFocusGroupProvider<T>()
    {
      return new FocusGroupProvider<T>();
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ICanvasObjectGroup InputModeGroup
    {
      get
      {
        if (inputModeGroup == null)
        {
          OnInputModeGroupUpdated(null, inputModeGroup = CreateInputModeGroup());
        }
        return inputModeGroup;
      }
      set
      {
        if (inputModeGroup != value)
        {
          OnInputModeGroupUpdated(inputModeGroup, inputModeGroup = value);
        }
      }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event PropertyChangedEventHandler InputModeGroupChanged;

    protected virtual void OnInputModeGroupUpdated(ICanvasObjectGroup oldInputModeGroup, ICanvasObjectGroup newInputModeGroup)
    {
      var handler = InputModeGroupChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs("InputModeGroup"));
      }
    }

    /// <summary>
    /// Overrides the base factory so that input mode visuals are ordered after the highlight group,
    /// which may itself be created here along with the selection and content groups.
    /// </summary>
    public override ICanvasObjectGroup CreateInputModeGroup()
    {
      ICanvasObjectGroup group = CreateGroup();
      group.After(HighlightGroup);
      return group;
    }

    public ICanvasObjectGroupProvider<T> CreateInputModeGroupProvider<T>()
    {
      return new InputModeGroupProvider<T>();
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ICanvasObjectGroup BackgroundGroup
    {
      get
      {
        if (backgroundGroup == null)
        {
          OnBackgroundGroupUpdated(null, backgroundGroup = CreateBackgroundGroup());
        }
        return backgroundGroup;
      }
      set
      {
        if (backgroundGroup != value)
        {
          OnBackgroundGroupUpdated(backgroundGroup, backgroundGroup = value);
        }
      }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event PropertyChangedEventHandler BackgroundGroupChanged;

    protected virtual void OnBackgroundGroupUpdated(ICanvasObjectGroup oldBackgroundGroup, ICanvasObjectGroup newBackgroundGroup)
    {
      var handler = BackgroundGroupChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs("BackgroundGroup"));
      }
    }

    /// <summary>
    /// Sent to the back when it is created; every other group gets its order from its own After or
    /// Before request.
    /// </summary>
    protected virtual ICanvasObjectGroup CreateBackgroundGroup()
    {
      ICanvasObjectGroup group = CreateGroup();
      group.SendToBack();
      return group;
    }

    public ICanvasObjectGroupProvider<T> CreateBackgroundGroupProvider<T>()
    {
      return new BackgroundGroupProvider<T>();
    }

    #endregion

    #region Graph and selection

    /// <summary>
    /// Unpacks both values and hands them to OnGraphUpdated. The Graph setter rejects null, so a
    /// null new value does not come from that setter.
    /// </summary>
    private static void OnGraphPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = (GraphControl)d;
      var newGraph = (IGraph)e.NewValue;
      var oldGraph = (IGraph)e.OldValue;
      control.OnGraphUpdated(oldGraph, newGraph);
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [NotNull]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IGraph Graph
    {
      // A missing graph is created with CreateGraph and stored. Storing it runs OnGraphUpdated
      // before the value is read back and returned.
      get
      {
        var graph = GetValue(GraphProperty) as IGraph;
        if (graph == null)
        {
          graph = CreateGraph();
          SetValue(GraphProperty, graph);
          return (IGraph)GetValue(GraphProperty);
        }
        return graph;
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        SetValue(GraphProperty, value);
      }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event DependencyPropertyChangedEventHandler GraphChanged;

    /// <summary>
    /// The drawer is switched first. Then the old graph's handlers are removed, and CurrentItem is
    /// cleared if it belonged to that graph, so focus never points into a graph that is no longer
    /// shown. Example: with item N of graph G1 current, assigning G2 calls G1.Contains(N), which is
    /// true, and CurrentItem becomes null.
    /// </summary>
    protected virtual void OnGraphUpdated(IGraph oldGraph, IGraph newGraph)
    {
      // Reading GraphModelManager can create the drawer, whose own change hook reads Graph. WPF
      // has already stored newGraph, so both paths leave the drawer on newGraph.
      GraphModelManager.Graph = newGraph;
      if (oldGraph != null)
      {
        oldGraph.DisplaysInvalidated -= OnDisplaysInvalidated;
        oldGraph.CollectionModel.ItemRemoved -= OnItemRemoved;
        if (CurrentItem != null && oldGraph.Contains(CurrentItem))
        {
          CurrentItem = null;
        }
      }
      if (newGraph != null)
      {
        // Reading SelectionPaintManager can create the manager, which is built from the graph's
        // collection model and the selection.
        SelectionPaintManager.Model = newGraph.CollectionModel;
        newGraph.DisplaysInvalidated += OnDisplaysInvalidated;
        newGraph.CollectionModel.ItemRemoved += OnItemRemoved;
      }
      else
      {
        SelectionPaintManager.Model = null;
      }
      // Only a GraphSelectionModel is retargeted, and the raw value is read so that no selection
      // is created as a side effect. Other ISelectionModel implementations keep whatever graph
      // they had.
      var selection = GetValue(SelectionProperty) as GraphSelectionModel;
      if (selection != null)
      {
        selection.Graph = newGraph;
      }
      // Requests a repaint after the switch. OnDisplaysInvalidated does the same later for
      // invalidations reported by the new graph.
      Invalidate();
      var handler = GraphChanged;
      if (handler != null)
      {
        handler(this, new DependencyPropertyChangedEventArgs(GraphProperty, oldGraph, newGraph));
      }
    }

    /// <summary>
    /// Clears CurrentItem when the removed item is the current one, compared by reference, so the
    /// focus indicator is not left on a deleted item.
    /// </summary>
    private void OnItemRemoved(object sender, ItemEventArgs<IModelItem> e)
    {
      if (e.Item == CurrentItem)
      {
        CurrentItem = null;
      }
    }

    private void OnDisplaysInvalidated(object sender, EventArgs e)
    {
      Invalidate();
    }

    /// <summary>
    /// Default graph used whenever none is assigned. The Graph getter stores and returns whatever
    /// this produces.
    /// </summary>
    [NotNull]
    protected virtual IGraph CreateGraph()
    {
      return new DefaultGraph();
    }

    private static void OnSelectionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = (GraphControl)d;
      var newSelection = (ISelectionModel)e.NewValue;
      var oldSelection = (ISelectionModel)e.OldValue;
      control.OnSelectionUpdated(oldSelection, newSelection);
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [NotNull]
    public ISelectionModel Selection
    {
      // Same lazy pattern as Graph: a missing selection is created, stored, and read back after
      // OnSelectionUpdated has run.
      get
      {
        var selection = GetValue(SelectionProperty) as ISelectionModel;
        if (selection == null)
        {
          SetValue(SelectionProperty, CreateSelection());
          return (ISelectionModel)GetValue(SelectionProperty);
        }
        return selection;
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        SetValue(SelectionProperty, value);
      }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event DependencyPropertyChangedEventHandler SelectionChanged;

    /// <summary>
    /// Pushes the new selection to the selection paint manager only when one already exists.
    /// Checking the raw value avoids creating a manager that would itself read Selection during
    /// this change.
    /// </summary>
    protected virtual void OnSelectionUpdated(ISelectionModel oldGraphSelection, ISelectionModel newGraphSelection)
    {
      if (GetValue(SelectionPaintManagerProperty) != null)
      {
        SelectionPaintManager.SelectionModel = newGraphSelection;
      }
      var handler = SelectionChanged;
      if (handler != null)
      {
        handler(this, new DependencyPropertyChangedEventArgs(SelectionProperty, oldGraphSelection, newGraphSelection));
      }
    }

    /// <summary>
    /// Reading Graph here creates a default graph first if none is set, so a lazily created
    /// selection is always tied to a graph.
    /// </summary>
    [NotNull]
    protected virtual ISelectionModel CreateSelection()
    {
      return new GraphSelectionModel(Graph);
    }

    #endregion

    #region Viewport

    private static void OnFitGraphBoundsExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var control = sender as GraphControl;
      if (control != null)
      {
        if (e.Parameter is InsetsD)
        {
          control.FitContent5((InsetsD)e.Parameter);
        }
        else if (e.Parameter is IConvertible)
        {
          control.FitContent5(new InsetsD(((IConvertible)e.Parameter).ToDouble(CultureInfo.InvariantCulture.NumberFormat)));
        }
        else
        {
          control.FitContent6();
        }
        e.Handled = true;
      }
    }

    /// <summary>
    /// Only ContentGroup is passed to the fit, with a one-unit margin, before ZoomToFitContent
    /// runs.
    /// </summary>
    public virtual void FitContent6()
    {
      FitContent2(new InsetsD(1), ContentGroup);
      ZoomToFitContent();
    }

    /// <summary>
    /// Same sequence as FitContent6, but with margins chosen by the caller.
    /// </summary>
    public virtual void FitContent5(InsetsD insets)
    {
      FitContent2(insets, ContentGroup);
      ZoomToFitContent();
    }

    #endregion


    #region Feature switches

    /// <summary>
    /// Whether images are drawn at their SVG sizes. This version draws no SVG images: the value is
    /// kept for the callers that switch it.
    /// </summary>
    [DefaultValue(false)]
    public bool UseSvgSizes { get; set; }

    /// <summary>
    /// Whether a selected or moved item is brought to the top of the drawing order. This version
    /// keeps the order its style installers give: the value is kept for the callers that switch it.
    /// </summary>
    [DefaultValue(false)]
    public bool AutoBringToTop { get; set; }

    /// <summary>
    /// Each feature switch only calls InvalidateRequerySuggested. That makes WPF re-run CanExecute
    /// for command sources, so bound buttons and menu items update their enabled state.
    /// </summary>
    private static void OnFileOperationsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      CommandManager.InvalidateRequerySuggested();
    }

    [DefaultValue(false)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool FileOperationsEnabled
    {
      get { return (bool)GetValue(FileOperationsEnabledProperty); }
      set { SetValue(FileOperationsEnabledProperty, value); }
    }

    private static void OnUndoabilityEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      CommandManager.InvalidateRequerySuggested();
    }

    [DefaultValue(true)]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool UndoabilityEnabled
    {
      get { return (bool)GetValue(UndoabilityEnabledProperty); }
      set { SetValue(UndoabilityEnabledProperty, value); }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DefaultValue(true)]
    public bool ClipboardEnabled
    {
      get { return (bool)GetValue(ClipboardEnabledProperty); }
      set { SetValue(ClipboardEnabledProperty, value); }
    }

    /// <summary>
    /// A missing engine means nothing can be undone. The engine comes from the graph's lookup, so
    /// replacing Graph also changes which history is used.
    /// </summary>
    public virtual bool CanUndo()
    {
      UndoEngine undoEngine = GetUndoEngine();
      return undoEngine != null && undoEngine.CanUndo();
    }

    public virtual bool CanRedo()
    {
      UndoEngine undoEngine = GetUndoEngine();
      return undoEngine != null && undoEngine.CanRedo();
    }

    /// <summary>
    /// Checks CanUndo before calling Undo, so a call with an empty history does nothing.
    /// </summary>
    public virtual void Undo()
    {
      UndoEngine undoEngine = GetUndoEngine();
      if (undoEngine != null && undoEngine.CanUndo())
      {
        undoEngine.Undo();
      }
    }

    public virtual void Redo()
    {
      UndoEngine undoEngine = GetUndoEngine();
      if (undoEngine != null && undoEngine.CanRedo())
      {
        undoEngine.Redo();
      }
    }

    /// <summary>
    /// Resolved on every call and never cached, so it always follows the current Graph. Returns
    /// null when the graph's lookup yields no UndoEngine.
    /// </summary>
    public virtual UndoEngine GetUndoEngine()
    {
      return Graph.Lookup(typeof(UndoEngine)) as UndoEngine;
    }

    private static void OnClipboardEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      CommandManager.InvalidateRequerySuggested();
    }

    [NotNull]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PasteSupport Clipboard
    {
      // Creates and stores a default PasteSupport on first read. Unlike the other properties, the
      // setter accepts null, after which the next read creates a new instance.
      get
      {
        var clipboard = (PasteSupport)GetValue(ClipboardProperty);
        if (clipboard == null)
        {
          SetValue(ClipboardProperty, CreateClipboard());
        }
        return (PasteSupport)GetValue(ClipboardProperty);
      }
      set { SetValue(ClipboardProperty, value); }
    }

    /// <summary>
    /// Cut and Copy delegate to the item input mode installed in the constructor. That mode's
    /// context answers PasteSupport, IGraph and ISelectionModel from this control.
    /// </summary>
    public virtual void Cut()
    {
      itemInputMode.Cut();
    }

    public virtual void Copy()
    {
      itemInputMode.Copy();
    }

    /// <summary>
    /// The selection is cleared before the paste is delegated, so items selected beforehand are
    /// deselected.
    /// </summary>
    public virtual void Paste()
    {
      Selection.Clear();
      itemInputMode.Paste();
    }

    /// <summary>
    /// Default clipboard store, created lazily by the Clipboard getter or eagerly in BeginInit.
    /// </summary>
    protected virtual PasteSupport CreateClipboard()
    {
      return new PasteSupport();
    }

    #endregion

    #region Zoom to current item

    /// <summary>
    /// Handled is taken from ZoomToItem's result, so an item without an IBoundsProvider leaves the
    /// command unhandled and free to route further. CurrentItem is cast to ILookupSource, so it has
    /// to implement that interface.
    /// </summary>
    private static void OnZoomToCurrentItemExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var control = sender as GraphControl;
      if (control != null && control.CurrentItem != null)
      {
        e.Handled = ZoomToItem(control, (ILookupSource)control.CurrentItem);
      }
    }

    /// <summary>
    /// Enabled whenever navigation commands are on, without looking at CurrentItem. The executed
    /// handler does nothing when no item is current.
    /// </summary>
    private static void CanExecuteZoomToCurrentItem(object sender, CanExecuteRoutedEventArgs e)
    {
      var control = sender as GraphControl;
      if (control != null && control.NavigationCommandsEnabled)
      {
        e.CanExecute = true;
        e.Handled = true;
        return;
      }
      e.Handled = false;
    }

    /// <summary>
    /// Returns false, and leaves the viewport untouched, when the item offers no bounds provider.
    /// Otherwise it starts an animation and returns true.
    /// </summary>
    private static bool ZoomToItem([NotNull] CanvasControl canvas, [NotNull] ILookupSource item)
    {
      var boundsProvider = LookupExtensions.Get<IBoundsProvider>(item);
      if (boundsProvider == null)
      {
        return false;
      }
      RectD bounds = boundsProvider.GetBounds(canvas.Context);
      SizeD boundsSize = bounds.Size;
      SizeD viewSize = canvas.Size;
      double viewWidth = viewSize.Width;
      double viewHeight = viewSize.Height;
      double boundsWidth = bounds.Width;
      double boundsHeight = bounds.Height;
      // Zoom stays 1 when the item fits the view in both dimensions. Otherwise the smaller ratio
      // makes the whole item fit. Example: an 800x600 view and a 1600x400 item give min(800/1600,
      // 600/400) = min(0.5, 1.5) = 0.5.
      double zoom = 1;
      if (viewWidth < boundsSize.Width || viewHeight < boundsSize.Height)
      {
        zoom = Math.Min(viewWidth / boundsWidth, viewHeight / boundsHeight);
      }
      // The point lies half the visible world width and height up and to the left of the item
      // center, where the visible world size is the view size divided by zoom. Continuing the
      // example with the item at (0,0): the center is (800, 200), and at zoom 0.5 the view spans
      // 1600x1200, giving (800 - 800, 200 - 600) = (0, -400).
      var viewPoint = new PointD(bounds.X + boundsWidth / 2 - viewWidth / 2 / zoom, bounds.Y + boundsHeight / 2 - viewHeight / 2 / zoom);
      canvas.AnimateToViewPoint(viewPoint, zoom);
      return true;
    }

    #endregion

    #region Internal and private classes

    /// <summary>
    /// Routes selection from the input mode into the control's Selection. The property is read on
    /// each call, so a replaced selection model is used.
    /// </summary>
    private class ItemSelectionMode : ItemInputMode
    {
      private readonly GraphControl control;

      public ItemSelectionMode(GraphControl control)
      {
        this.control = control;
      }

      protected override void SelectItem(IModelItem item)
      {
        control.Selection.SetSelected(item, true);
      }
    }

    /// <summary>
    /// Context for the item input mode. It has no parent mode, and it answers only PasteSupport,
    /// IGraph and ISelectionModel, each read from the control's live properties; every other type
    /// yields null. Unlike ModelLookup, it answers PasteSupport even when ClipboardEnabled is
    /// false.
    /// </summary>
    private class CanvasInputModeContext : IInputModeContext
    {
      private readonly GraphControl control;

      public CanvasInputModeContext(GraphControl control)
      {
        this.control = control;
      }

      public CanvasControl CanvasControl
      {
        get { return control; }
      }

      public IInputMode ParentInputMode
      {
        get { return null; }
      }

      public object Lookup(Type type)
      {
        if (type == typeof(PasteSupport))
        {
          return control.Clipboard;
        }
        if (type == typeof(IGraph))
        {
          return control.Graph;
        }
        if (type == typeof(ISelectionModel))
        {
          return control.Selection;
        }
        return null;
      }
    }

    /// <summary>
    /// Carries the previous and current value of a BoundValueElement change to its handlers.
    /// </summary>
    internal sealed class ValueChangedEventArgs<T> : EventArgs
    {
      public T OldValue { get; set; }

      public T NewValue { get; set; }
    }

    /// <summary>
    /// Helper element that turns a binding into a change callback. The binding targets
    /// ValueProperty, and each change WPF applies is reported to the handlers added with
    /// AddValueChangedHandler.
    /// </summary>
    internal sealed class BoundValueElement<T> : FrameworkElement
    {
      public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(T), typeof(BoundValueElement<T>), new PropertyMetadata(default(T), Value_PropertyChanged));

      private EventHandler<ValueChangedEventArgs<T>> valueChanged;

      public BoundValueElement(object dataContext, BindingBase binding)
      {
        // BeginInit and EndInit mark the element as initialized before anything is attached.
        // DataContext is set before the binding so that the binding path resolves against the
        // given object.
        BeginInit();
        EndInit();
        DataContext = dataContext;
        BindingOperations.SetBinding(this, ValueProperty, binding);
      }

      /// <summary>
      /// WPF calls this only when the stored value actually changes, so setting the same value
      /// again raises nothing.
      /// </summary>
      private static void Value_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
        ((BoundValueElement<T>)d).OnValueChanged((T)e.OldValue, (T)e.NewValue);
      }

      public T Value
      {
        get
        {
          // Reapplies the existing binding before reading, which makes WPF fetch the source value
          // again instead of returning the last stored one.
          var binding = BindingOperations.GetBindingBase(this, ValueProperty);
          if (binding != null)
          {
            BindingOperations.SetBinding(this, ValueProperty, binding);
          }
          return (T)GetValue(ValueProperty);
        }
        set { SetValue(ValueProperty, value); }
      }

      private void OnValueChanged(T oldValue, T newValue)
      {
        var handler = valueChanged;
        if (handler != null)
        {
          handler(this, new ValueChangedEventArgs<T>
          {
            NewValue = newValue,
            OldValue = oldValue
          });
        }
      }

      /// <summary>
      /// Handlers are kept in a plain multicast delegate. Adding the same handler twice makes it
      /// run twice per change until it is removed as often.
      /// </summary>
      public void AddValueChangedHandler(EventHandler<ValueChangedEventArgs<T>> handler)
      {
        valueChanged += handler;
      }

      public void RemoveValueChangedHandler(EventHandler<ValueChangedEventArgs<T>> handler)
      {
        valueChanged -= handler;
      }
    }

    /// <summary>
    /// Answers objects owned by the control by exact type. Both selection interfaces map to the
    /// same Selection. PasteSupport is answered only while ClipboardEnabled is true, and anything
    /// else goes to the next link through base.Lookup. The getters used here create defaults, so a
    /// lookup can create a graph or a manager.
    /// </summary>
    private class ModelLookup : LookupLinkBase
    {
      private readonly GraphControl control;

      public ModelLookup(GraphControl control)
      {
        this.control = control;
      }

      public override object Lookup(object item, Type type)
      {
        if (type == typeof(IGraph))
        {
          return control.Graph;
        }
        if (type == typeof(GroupedGraphDrawer))
        {
          return control.GraphModelManager;
        }
        if (type == typeof(SelectionInstaller<IModelItem>))
        {
          return control.SelectionPaintManager;
        }
        if (type == typeof(SelectionInputMode<IModelItem>))
        {
          return control.HighlightPaintManager;
        }
        if (type == typeof(FocusHighlightModel<IModelItem>))
        {
          return control.FocusPaintManager;
        }
        if (type == typeof(ISelectionModel))
        {
          return control.Selection;
        }
        if (type == typeof(zaldaNia.Canvas.Model.ISelectionModel<IModelItem>))
        {
          return control.Selection;
        }
        if (type == typeof(PasteSupport) && control.ClipboardEnabled)
        {
          return control.Clipboard;
        }
        return base.Lookup(item, type);
      }
    }

    /// <summary>
    /// Supplies input modes with hit enumerators from the graph drawer. The IModelItem enumerator
    /// is the drawer's HitTestEnumerator property, while the node, edge, bend, label, port and
    /// label owner enumerators come from a CreateHitTestEnumerator call on each lookup.
    /// </summary>
    private class InputModeLookup : LookupLinkBase
    {
      private readonly GraphControl control;

      public InputModeLookup(GraphControl control)
      {
        this.control = control;
      }

      public override object Lookup(object item, Type type)
      {
        if (type == typeof(IHitEnumerator<IModelItem>))
        {
          return control.GraphModelManager.HitTestEnumerator;
        }
        if (type == typeof(IHitEnumerator<INode>))
        {
          return control.GraphModelManager.CreateHitTestEnumerator<INode>();
        }
        if (type == typeof(IHitEnumerator<IEdge>))
        {
          return control.GraphModelManager.CreateHitTestEnumerator<IEdge>();
        }
        if (type == typeof(IHitEnumerator<IBend>))
        {
          return control.GraphModelManager.CreateHitTestEnumerator<IBend>();
        }
        if (type == typeof(IHitEnumerator<ILabel>))
        {
          return control.GraphModelManager.CreateHitTestEnumerator<ILabel>();
        }
        if (type == typeof(IHitEnumerator<IPort>))
        {
          return control.GraphModelManager.CreateHitTestEnumerator<IPort>();
        }
        if (type == typeof(IHitEnumerator<ILabelOwner>))
        {
          return control.GraphModelManager.CreateHitTestEnumerator<ILabelOwner>();
        }
        // The highlight manager is answered under its own type here as well as in ModelLookup, so
        // input modes can reach it through their context.
        if (type == typeof(SelectionInputMode<IModelItem>))
        {
          return control.HighlightPaintManager;
        }
        if (type == typeof(IGraph))
        {
          return control.Graph;
        }
        if (type == typeof(ISelectionModel))
        {
          return control.Selection;
        }
        // Goes through GetUndoEngine, so an override of that method also changes what input modes
        // receive.
        if (type == typeof(UndoEngine))
        {
          return control.GetUndoEngine();
        }
        return base.Lookup(item, type);
      }
    }

    /// <summary>
    /// Each provider ignores the item and casts the canvas to GraphControl, so any other canvas
    /// makes the cast throw InvalidCastException. The group is read at call time, so a replaced
    /// group is used from the next call on.
    /// </summary>
    private class ContentGroupProvider<T> : ICanvasObjectGroupProvider<T>
    {
      public ICanvasObjectGroup GetCanvasObjectGroup(CanvasControl canvas, T forItem)
      {
        return ((GraphControl)canvas).ContentGroup;
      }
    }

    private class SelectionGroupProvider<T> : ICanvasObjectGroupProvider<T>
    {
      public ICanvasObjectGroup GetCanvasObjectGroup(CanvasControl canvas, T forItem)
      {
        return ((GraphControl)canvas).SelectionGroup;
      }
    }

    private class HighlightGroupProvider<T> : ICanvasObjectGroupProvider<T>
    {
      public ICanvasObjectGroup GetCanvasObjectGroup(CanvasControl canvas, T forItem)
      {
        return ((GraphControl)canvas).HighlightGroup;
      }
    }

    private class FocusGroupProvider<T> : ICanvasObjectGroupProvider<T>
    {
      public ICanvasObjectGroup GetCanvasObjectGroup(CanvasControl canvas, T forItem)
      {
        return ((GraphControl)canvas).FocusGroup;
      }
    }

    private class InputModeGroupProvider<T> : ICanvasObjectGroupProvider<T>
    {
      public ICanvasObjectGroup GetCanvasObjectGroup(CanvasControl canvas, T forItem)
      {
        return ((GraphControl)canvas).InputModeGroup;
      }
    }

    private class BackgroundGroupProvider<T> : ICanvasObjectGroupProvider<T>
    {
      public ICanvasObjectGroup GetCanvasObjectGroup(CanvasControl canvas, T forItem)
      {
        return ((GraphControl)canvas).BackgroundGroup;
      }
    }

    #endregion
  }
}
