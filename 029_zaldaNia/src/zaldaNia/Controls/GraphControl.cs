namespace zaldaNia.Controls
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using Microsoft.Win32;
    using zaldaNia.Algorithms.Util;
    using zaldaNia.Geometry;
    using zaldaNia.Graph;
    using zaldaNia.Utils;
    using EventHandler = System.EventHandler;
    using MessageBox = System.Windows.MessageBox;
    using Point = System.Windows.Point;
    using Size = System.Windows.Size;
    using TextBox = System.Windows.Controls.TextBox;
    using UserControl = System.Windows.Controls.UserControl;
    using zaldaNia.Graph.Styles;

    /**
       * A control which displays a graph.
       */
    [LicenseProvider(typeof(ComponentLicenseProvider))]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public class GraphControl : CanvasControl
    {
        /// <summary>
        /// Follows IsKeyboardFocused of the focus target through a binding, so the focus marker can
        /// be shown or hidden whenever keyboard focus enters or leaves that element.
        /// </summary>
        private readonly DataContextObserver<bool> keyboardFocusIndicator;

        /// <summary>
        /// The key that identifies the automation id of a <see cref="GraphControl"/>.
        /// </summary>
        [NotNull]
        public static readonly object AutomationIdKey = "zaldaNia.Controls.GraphControl.AutomationId";

        [CanBeNull]
        private static Type automationPeerType;

        static GraphControl()
        {
            // The control uses its own default style key, and its template comes from
            // CanvasControl.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(GraphControl), new FrameworkPropertyMetadata(typeof(GraphControl)));
            Control.TemplateProperty.OverrideMetadata(typeof(GraphControl), new FrameworkPropertyMetadata(CanvasControl.GetDefaultControlTemplate(typeof(GraphControl))));
            SetCurrentItemCommand = Localization.CreateUICommand("SetCurrentItem", typeof(GraphControl));
            CommandManager.RegisterClassCommandBinding(typeof(GraphControl), new CommandBinding(SetCurrentItemCommand, HandleSetCurrentItem));

            // bind FitBoundsWithInsets with the appropriate methodHandler
            FitGraphBoundsCommand = Localization.CreateUICommand("FitGraphBounds", typeof(GraphControl));
            CommandManager.RegisterClassCommandBinding(typeof(GraphControl), new CommandBinding(FitGraphBoundsCommand, OnExecutedFitBounds));

            ZoomToCurrentItemCommand = Localization.CreateUICommand("ZoomToCurrentItem", typeof(GraphControl));
            // ZoomToCurrentItem depends on NavigationCommandsEnabled. Open, Save and SaveAs share
            // a single can-execute check.
            CommandManager.RegisterClassCommandBinding(typeof(GraphControl), new CommandBinding(ZoomToCurrentItemCommand, OnZoomToCurrentItem, OnCanExecuteZoomToCurrentItem));
            CommandManager.RegisterClassCommandBinding(typeof(GraphControl), new CommandBinding(ApplicationCommands.Open, OpenCmdExecuted, OpenCmdCanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(GraphControl), new CommandBinding(ApplicationCommands.Save, SaveCmdExecuted, OpenCmdCanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(GraphControl), new CommandBinding(ApplicationCommands.SaveAs, SaveCmdExecuted, OpenCmdCanExecute));
        }

        /// <summary>
        /// Creates a new graph control.
        /// </summary>
        public GraphControl()
        {
            // Registers the lookups that hand out the hit testers, graph, selection and view model
            // manager of this control.
            LookupChain.Add(new ControlLookupImpl(this));
            // The instance context is added only if the base lookup provides a ContextLookupChain.
            var contextChain = base.Lookup(typeof(ContextLookupChain)) as ContextLookupChain;
            if (contextChain != null)
            {
                contextChain.Add(new InstanceContextImpl(this));
            }
            keyboardFocusIndicator = new DataContextObserver<bool>(GetFocusTarget(), new Binding(UIElement.IsKeyboardFocusedProperty.Name));
            keyboardFocusIndicator.ValueChanged += OnKeyboardFocusChanged;
        }

        private void OnKeyboardFocusChanged(object sender, GraphChangedEventArgs<bool> e)
        {
            FocusIndicatorManager.SetFocusVisible(e.NewValue);
        }

        /// <inheritdoc/>
        public override void OnApplyTemplate()
        {
            var oldFocusTarget = GetFocusTarget();
            base.OnApplyTemplate();
            var newFocusTarget = GetFocusTarget();
            // The template may swap the element that receives keyboard focus. The observer is
            // moved only when the element really changed, which keeps its binding intact
            // otherwise.
            if (!ReferenceEquals(oldFocusTarget, newFocusTarget))
            {
                keyboardFocusIndicator.DataContext = newFocusTarget;
            }
            // Syncs the marker with the focus state right away, because the observer only reports
            // later changes.
            FocusIndicatorManager.SetFocusVisible(newFocusTarget != null && newFocusTarget.IsKeyboardFocused);
        }

        /// <inheritdoc/>
        public override void BeginInit()
        {
            // Creates all defaults during initialization unless markup already set them, so values
            // from XAML are never replaced.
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
            if (SelectionIndicatorManager == null)
            {
                SelectionIndicatorManager = CreateSelectionIndicatorManager();
            }
            if (HighlightIndicatorManager == null)
            {
                HighlightIndicatorManager = CreateHighlightIndicatorManager();
            }
            if (FocusIndicatorManager == null)
            {
                FocusIndicatorManager = CreateFocusIndicatorManager();
            }
            if (Clipboard == null)
            {
                Clipboard = CreateClipboard();
            }
        }

        private static void OpenCmdCanExecute(object target, CanExecuteRoutedEventArgs e)
        {
            var control = target as GraphControl;
            // FileOperationsEnabled is false by default, so Open, Save and SaveAs stay disabled
            // until it is turned on.
            if (control != null && control.FileOperationsEnabled)
            {
                e.CanExecute = true;
                e.Handled = true;
            }
            else
            {
                // Lets an ancestor decide on the command when file operations are off, so a
                // window-level binding can still handle Open and Save.
                e.ContinueRouting = true;
                e.Handled = false;
            }
        }

        private static void OpenCmdExecuted(object target, ExecutedRoutedEventArgs e)
        {
            var control = target as GraphControl;
            if (control != null)
            {
                control.PerformOpenCommand();
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        private void PerformOpenCommand()
        {
            if (FileOperationsEnabled)
            {
                var undo = Lookup(typeof(IUndoEngine)) as IUndoEngine;
                // Pauses undo recording only if an undo engine exists, is enabled and is not in
                // the middle of an operation, so loading a file does not become an undoable step.
                var needPause = (undo != null && !undo.IsBusy() && undo.IsEnabled());
                if (needPause)
                {
                    undo.SetPausedNoNotify(true);
                }
                try
                {
                    ShowOpenFileDialog();
                }
                finally
                {
                    // Unpausing happens only if the undo engine was paused above.
                    if (needPause)
                    {
                        undo.SetPausedNoNotify(false);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the open file dialog.
        /// </summary>
        protected virtual void ShowOpenFileDialog()
        {
            if (openFileDialog == null)
            {
                openFileDialog = CreateOpenFileDialog();
            }
            if (openFileDialog != null)
            {
                if (openFileDialog.ShowDialog() == true)
                {
                    try
                    {
                        OpenFile(openFileDialog.FileName);
                        // The save dialog takes over the opened file name, so a later plain Save
                        // writes back to the file that was opened.
                        if (saveFileDialog != null)
                        {
                            saveFileDialog.FileName = openFileDialog.FileName;
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                        // A failed load is written to the console and shown to the user. The
                        // exception does not propagate to the command source.
                        ShowError(Localization.GetString("OpenFileFailed.Message"), Localization.GetString("OpenFileFailed.Caption"));
                    }
                }
            }
        }

        /// <summary>
        /// Scans up the visual tree for the first parent window.
        /// If no such window is found, the application's <see cref="Application.MainWindow"/> will be used.
        /// </summary>
        [CanBeNull]
        private Window OwnerWindow
        {
            get
            {
                var window = Window.GetWindow(this);
                if (window == null)
                {
                    if (Application.Current == null)
                    {
                        return null;
                    }
                    window = Application.Current.MainWindow;
                }
                return window;
            }
        }

        private void ShowError(string message, string caption)
        {
            var ownerWindow = OwnerWindow;
            if (ownerWindow != null)
            {
                MessageBox.Show(ownerWindow, message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private static void SaveCmdExecuted(object target, ExecutedRoutedEventArgs e)
        {
            var control = target as GraphControl;
            if (control != null)
            {
                control.PerformSaveCommand(e);
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        private void PerformSaveCommand(ExecutedRoutedEventArgs e)
        {
            if (FileOperationsEnabled)
            {
                var undo = Lookup(typeof(IUndoEngine)) as IUndoEngine;
                var needPause = (undo != null && !undo.IsBusy() && undo.IsEnabled());
                if (needPause)
                {
                    undo.SetPausedNoNotify(true);
                }
                try
                {
                    // Save and SaveAs share this handler and differ only in whether a known file
                    // name is reused. Any other command does nothing.
                    if (e.Command == ApplicationCommands.Save)
                    {
                        SaveFile();
                    }
                    else if (e.Command == ApplicationCommands.SaveAs)
                    {
                        ShowSaveFileDialog();
                    }
                }
                finally
                {
                    if (needPause)
                    {
                        undo.SetPausedNoNotify(false);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the current graph. The FileName property of the current SaveFileDialog instance specifies the file name.
        /// If no file name is set, the file menu will be invoked.
        /// </summary>
        protected virtual void SaveFile()
        {
            try
            {
                // try to save first
                string filename = null;
                // File name precedence is the last save dialog name first, then the last opened
                // file. An empty name counts as unknown.
                if (saveFileDialog != null && !string.IsNullOrEmpty(saveFileDialog.FileName))
                {
                    filename = saveFileDialog.FileName;
                }
                if (filename == null && openFileDialog != null && !string.IsNullOrEmpty(openFileDialog.FileName))
                {
                    filename = openFileDialog.FileName;
                }
                // Only a successful save returns here. With no known name, control falls through
                // to the Save As dialog.
                if (!string.IsNullOrEmpty(filename))
                {
                    SaveFile(filename);
                    return;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // The exception text is appended to the localized message, for example "<message>:
                // Access denied".
                ShowError(Localization.GetString("SaveFileFailed.Message") + ": " + ex.Message, Localization.GetString("SaveFileFailed.Caption"));
                return;
            }
            // no file name known yet -> let the user choose one
            ShowSaveFileDialog();
        }

        /// <summary>
        /// Opens the save file dialog.
        /// </summary>
        protected virtual void ShowSaveFileDialog()
        {
            try
            {
                if (saveFileDialog == null)
                {
                    saveFileDialog = CreateSaveFileDialog();
                }
                if (saveFileDialog != null)
                {
                    if (saveFileDialog.ShowDialog() == true)
                    {
                        SaveFile(saveFileDialog.FileName);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                ShowError(Localization.GetString("SaveFileFailed.Message") + ": " + ex.Message, Localization.GetString("SaveFileFailed.Caption"));
            }
        }

        /// <summary>
        /// Creates a new and properly initialized <see cref="OpenFileDialog"/> object.
        /// </summary>
        /// <returns>A new dialog object.</returns>
        [NotNull]
        protected virtual OpenFileDialog CreateOpenFileDialog()
        {
            var ofd = new OpenFileDialog();
            ofd.Filter = Localization.GetString("GraphControl.OpenFileDialog.Filter");
            return ofd;
        }

        /// <summary>
        /// Creates a new and properly initialized <see cref="SaveFileDialog"/> object.
        /// </summary>
        /// <returns>A new dialog object.</returns>
        [NotNull]
        protected virtual SaveFileDialog CreateSaveFileDialog()
        {
            var sfd = new SaveFileDialog();
            sfd.DefaultExt = Localization.GetString("GraphControl.SaveFileDialog.DefaultExt");
            sfd.Filter = Localization.GetString("GraphControl.SaveFileDialog.Filter");
            return sfd;
        }

        private static void OnSelectionIndicatorManagerChanged(
            DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((GraphControl)source).OnSelectionIndicatorManagerChanged(
                (INodeMarker<IModelItem>)e.OldValue, (INodeMarker<IModelItem>)e.NewValue);
        }

        /// <summary>
        /// Called when the value of the <see cref="SelectionIndicatorManager"/> property changes.
        /// </summary>
        /// <param name="oldSelectionIndicatorManager">The old value of the property.</param>
        /// <param name="newSelectionIndicatorManager">The new value of the property.</param>
        protected virtual void OnSelectionIndicatorManagerChanged(
            INodeMarker<IModelItem> oldSelectionIndicatorManager, INodeMarker<IModelItem> newSelectionIndicatorManager)
        {
            if (oldSelectionIndicatorManager != null)
            {
                // The old marker's item model is detached and disposed before the marker is
                // uninstalled, so it stops tracking the graph.
                var disp = oldSelectionIndicatorManager.Model as GraphItemModel;
                oldSelectionIndicatorManager.Model = null;
                if (disp != null) disp.Dispose();

                oldSelectionIndicatorManager.Selection = null;
                oldSelectionIndicatorManager.Uninstall(this);
            }
            // Install comes before Model and Selection are assigned. Model and Selection are set
            // only if a value is already stored, so this handler never creates a graph or
            // selection through the lazy getters.
            if (newSelectionIndicatorManager != null)
            {
                newSelectionIndicatorManager.Install(this);
                if (GetValue(GraphProperty) != null)
                {
                    newSelectionIndicatorManager.Model = new GraphItemModel(Graph);
                }
                if (GetValue(SelectionProperty) != null)
                {
                    newSelectionIndicatorManager.Selection = Selection;
                }
            }
            if (SelectionIndicatorManagerChanged != null)
            {
                SelectionIndicatorManagerChanged(this, new DependencyPropertyChangedEventArgs(SelectionIndicatorManagerProperty, oldSelectionIndicatorManager, newSelectionIndicatorManager));
            }
        }

        /// <summary>
        /// Gets or sets the manager that visualizes the selected items.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public INodeMarker<IModelItem> SelectionIndicatorManager
        {
            get
            {
                var indicatorManager = GetValue(SelectionIndicatorManagerProperty) as INodeMarker<IModelItem>;
                if (indicatorManager == null)
                {
                    // An unset value is filled with the factory result on first read and returned
                    // from the property, so the getter never returns null.
                    SetValue(SelectionIndicatorManagerProperty, CreateSelectionIndicatorManager());
                    return (INodeMarker<IModelItem>)GetValue(SelectionIndicatorManagerProperty);
                }
                return indicatorManager;
            }
            set
            {
                // Null is rejected, so the marker can only be replaced, never removed.
                if (value == null) throw new ArgumentNullException();
                SetValue(SelectionIndicatorManagerProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="SelectionIndicatorManager"/> dependency property.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly DependencyProperty SelectionIndicatorManagerProperty = DependencyProperty.Register("SelectionIndicatorManager", typeof(INodeMarker<IModelItem>), typeof(GraphControl),
                                                                                                                   new FrameworkPropertyMetadata(null, OnSelectionIndicatorManagerChanged));

        /// <summary>
        /// Creates an indicator manager for the <see cref="SelectionIndicatorManager"/>.
        /// This method is called when the <see cref="SelectionIndicatorManager"/> is first requested
        /// and no indicator manager has been set up yet.
        /// </summary>
        protected virtual INodeMarker<IModelItem> CreateSelectionIndicatorManager()
        {
            // The default marker reads Graph and Selection, which may create both of them on first
            // use.
            return new ItemMarker() { Model = new GraphItemModel(Graph), Selection = Selection };
        }

        private static void OnHighlightIndicatorManagerChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((GraphControl)source).OnHighlightIndicatorManagerChanged((IHighlightMarker<IModelItem>)e.OldValue, (IHighlightMarker<IModelItem>)e.NewValue);
        }

        /// <summary>
        /// Called when the value of the <see cref="HighlightIndicatorManager"/> property changes.
        /// </summary>
        /// <param name="oldHighlightIndicatorManager">The old value of the property.</param>
        /// <param name="newHighlightIndicatorManager">The new value of the property.</param>
        protected virtual void OnHighlightIndicatorManagerChanged(IHighlightMarker<IModelItem> oldHighlightIndicatorManager, IHighlightMarker<IModelItem> newHighlightIndicatorManager)
        {
            if (oldHighlightIndicatorManager != null)
            {
                oldHighlightIndicatorManager.Uninstall(this);
            }
            if (newHighlightIndicatorManager != null)
            {
                newHighlightIndicatorManager.Install(this);
            }
            if (HighlightIndicatorManagerChanged != null)
            {
                HighlightIndicatorManagerChanged(this,
                              new DependencyPropertyChangedEventArgs(HighlightIndicatorManagerProperty,
                                  oldHighlightIndicatorManager, newHighlightIndicatorManager));
            }
        }

        /// <summary>
        /// Gets or sets the manager that visualizes the highlighted items.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public IHighlightMarker<IModelItem> HighlightIndicatorManager
        {
            get
            {
                var indicatorManager = GetValue(HighlightIndicatorManagerProperty) as IHighlightMarker<IModelItem>;
                if (indicatorManager == null)
                {
                    SetValue(HighlightIndicatorManagerProperty, CreateHighlightIndicatorManager());
                    return (IHighlightMarker<IModelItem>)GetValue(HighlightIndicatorManagerProperty);
                }
                return indicatorManager;
            }
            set
            {
                if (value == null) throw new ArgumentNullException();
                SetValue(HighlightIndicatorManagerProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="HighlightIndicatorManager"/> dependency property.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly DependencyProperty HighlightIndicatorManagerProperty = DependencyProperty.Register("HighlightIndicatorManager", typeof(IHighlightMarker<IModelItem>), typeof(GraphControl),
                                                                                                                  new FrameworkPropertyMetadata(null, OnHighlightIndicatorManagerChanged));

        /// <summary>
        /// Creates a highlight indicator manager for the <see cref="HighlightIndicatorManager"/>.
        /// This method is called when the <see cref="HighlightIndicatorManager"/> is first requested
        /// and no indicator manager has been set up yet.
        /// </summary>
        protected virtual IHighlightMarker<IModelItem> CreateHighlightIndicatorManager()
        {
            return new HighlightMarker();
        }

        private static void OnFocusIndicatorManagerChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((GraphControl)source).OnFocusIndicatorManagerChanged((IFocusMarker<IModelItem>)e.OldValue, (IFocusMarker<IModelItem>)e.NewValue);
        }

        /// <summary>
        /// Called when the value of the <see cref="FocusIndicatorManager"/> property changes.
        /// </summary>
        /// <param name="oldFocusIndicatorManager">The old value of the property.</param>
        /// <param name="newFocusIndicatorManager">The new value of the property.</param>
        protected virtual void OnFocusIndicatorManagerChanged(IFocusMarker<IModelItem> oldFocusIndicatorManager, IFocusMarker<IModelItem> newFocusIndicatorManager)
        {
            if (oldFocusIndicatorManager != null)
            {
                oldFocusIndicatorManager.Uninstall(this);
            }
            if (newFocusIndicatorManager != null)
            {
                newFocusIndicatorManager.Install(this);
            }

            if (FocusIndicatorManagerChanged != null)
            {
                FocusIndicatorManagerChanged(this,
                              new DependencyPropertyChangedEventArgs(FocusIndicatorManagerProperty,
                                  oldFocusIndicatorManager, newFocusIndicatorManager));
            }

            if (newFocusIndicatorManager != null)
            {
                // Focus visibility is set after the change event, based on the current focus
                // target. A newly installed marker then starts in the right state.
                newFocusIndicatorManager.SetFocusVisible(GetFocusTarget() != null && GetFocusTarget().IsKeyboardFocused);
            }
        }

        /// <summary>
        /// Gets or sets the manager that visualizes the focused item.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public IFocusMarker<IModelItem> FocusIndicatorManager
        {
            get
            {
                var indicatorManager = GetValue(FocusIndicatorManagerProperty) as IFocusMarker<IModelItem>;
                if (indicatorManager == null)
                {
                    SetValue(FocusIndicatorManagerProperty, CreateFocusIndicatorManager());
                    return (IFocusMarker<IModelItem>)GetValue(FocusIndicatorManagerProperty);
                }
                return indicatorManager;
            }
            set
            {
                if (value == null) throw new ArgumentNullException();
                SetValue(FocusIndicatorManagerProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="FocusIndicatorManager"/> dependency property.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly DependencyProperty FocusIndicatorManagerProperty = DependencyProperty.Register("FocusIndicatorManager", typeof(IFocusMarker<IModelItem>), typeof(GraphControl),
                                                                                                              new FrameworkPropertyMetadata(null, OnFocusIndicatorManagerChanged));

        /// <summary>
        /// Creates an indicator manager for the <see cref="FocusIndicatorManager"/>.
        /// This method is called when the <see cref="FocusIndicatorManager"/> is first requested
        /// and no indicator manager has been set up yet.
        /// </summary>
        protected virtual IFocusMarker<IModelItem> CreateFocusIndicatorManager()
        {
            return new FocusMarker();
        }

        private static void OnGraphModelManagerChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((GraphControl)source).OnGraphModelManagerChanged((GraphModelManager)e.OldValue, (GraphModelManager)e.NewValue);
        }

        /// <summary>
        /// Called when the value of the <see cref="GraphModelManager"/> property changes.
        /// </summary>
        /// <param name="oldGraphModelManager">The old value of the property.</param>
        /// <param name="newGraphModelManager">The new value of the property.</param>
        protected virtual void OnGraphModelManagerChanged(GraphModelManager oldGraphModelManager, GraphModelManager newGraphModelManager)
        {
            if (oldGraphModelManager != null)
            {
                oldGraphModelManager.Uninstall(this);
            }
            if (newGraphModelManager != null)
            {
                newGraphModelManager.Install(this, Graph);
                // The values are thrown away. Only the side effects of reading each group property
                // right after Install matter here.
                _ = newGraphModelManager.GroupNodeGroup;
                _ = newGraphModelManager.EdgeGroup;
                _ = newGraphModelManager.NodeGroup;
                _ = newGraphModelManager.PortGroup;
                _ = newGraphModelManager.EdgeLabelGroup;
                _ = newGraphModelManager.NodeLabelGroup;
                _ = newGraphModelManager.PortLabelGroup;
            }
            if (GraphModelManagerChanged != null)
            {
                GraphModelManagerChanged(this,
                              new DependencyPropertyChangedEventArgs(
                                  GraphModelManagerProperty, oldGraphModelManager, newGraphModelManager));
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public GraphModelManager GraphModelManager
        {
            get
            {
                var gmv = GetValue(GraphModelManagerProperty) as GraphModelManager;
                if (gmv == null)
                {
                    SetValue(GraphModelManagerProperty, CreateGraphModelManager());
                    return (GraphModelManager)GetValue(GraphModelManagerProperty);
                }
                return gmv;
            }
            set
            {
                if (value == null) throw new ArgumentNullException();
                SetValue(GraphModelManagerProperty, value);
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly DependencyProperty GraphModelManagerProperty = DependencyProperty.Register("GraphModelManager", typeof(GraphModelManager), typeof(GraphControl),
                                                                                                          new FrameworkPropertyMetadata(null, OnGraphModelManagerChanged));

        /// <summary>
        /// Creates a new <see cref="GraphModelManager"/> that is the default
        /// value for the <see cref="GraphModelManager"/> property.
        /// </summary>
        /// <returns>A newly created <see cref="GraphModelManager"/>.</returns>
        protected virtual GraphModelManager CreateGraphModelManager()
        {
            return new GraphModelManager(this, ContentGroup);
        }

        /// <summary>
        /// Handlers for the <see cref="GraphChanged"/> event.
        /// </summary>
        private DependencyPropertyChangedEventHandler graphChanged;

        private static void OnGraphChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var gc = (GraphControl)source;
            var newGraph = (IGraph)e.NewValue;
            var oldGraph = (IGraph)e.OldValue;
            // Rewires the markers, selection and graph listeners before the public GraphChanged
            // event fires, so handlers of that event already see the new graph everywhere.
            gc.OnGraphChanged2(oldGraph, newGraph);
            gc.OnGraphChanged(oldGraph, newGraph);
        }

        /// <summary>
        /// Called when the value of the <see cref="Graph"/> property changes.
        /// </summary>
        /// <param name="oldGraph">The old value of the property.</param>
        /// <param name="newGraph">The new value of the property.</param>
        protected virtual void OnGraphChanged(IGraph oldGraph, IGraph newGraph)
        {
            if (graphChanged != null)
            {
                graphChanged(this,
                              new DependencyPropertyChangedEventArgs(
                                  GraphProperty, oldGraph, newGraph));
            }
        }

        /// <summary>
        /// Moves the graph related listeners and models from the old to the new graph.
        /// </summary>
        /// <param name="oldGraph">The old value of the property.</param>
        /// <param name="newGraph">The new value of the property.</param>
        private void OnGraphChanged2(IGraph oldGraph, IGraph newGraph)
        {
            // Runs first, because the GraphModelManager getter creates a manager if none is set,
            // and that manager must render the new graph.
            GraphModelManager.Graph = newGraph;
            if (oldGraph != null)
            {
                oldGraph.AfterClear -= OnGraphCleared;
                oldGraph.NodeRemoved -= OnItemRemoved<INode>;
                oldGraph.EdgeRemoved -= OnItemRemoved<IEdge>;
                oldGraph.BendRemoved -= OnItemRemoved<IBend>;
                oldGraph.PortRemoved -= OnItemRemoved<IPort>;
                oldGraph.LabelRemoved -= OnItemRemoved<ILabel>;
                // clear the current item if it belongs to the old graph
                if (CurrentItem != null && oldGraph.ContainsItems(CurrentItem))
                {
                    CurrentItem = null;
                }
            }

            // The marker's item model is tied to one graph. It is detached and disposed before a
            // new one is built for the new graph, so the old graph never keeps a live model.
            var oldSelectionIndicatorManager = SelectionIndicatorManager.Model as GraphItemModel;
            SelectionIndicatorManager.Model = null;
            if (oldSelectionIndicatorManager != null)
            {
                oldSelectionIndicatorManager.Dispose();
            }
            if (newGraph != null)
            {
                SelectionIndicatorManager.Model = new GraphItemModel(newGraph);
                newGraph.AfterClear += OnGraphCleared;
                newGraph.NodeRemoved += OnItemRemoved<INode>;
                newGraph.EdgeRemoved += OnItemRemoved<IEdge>;
                newGraph.BendRemoved += OnItemRemoved<IBend>;
                newGraph.PortRemoved += OnItemRemoved<IPort>;
                newGraph.LabelRemoved += OnItemRemoved<ILabel>;
            }

            // Selection may be a GraphSelection itself or only expose one through ILookup. Either
            // way, it is pointed at the new graph. Any other selection type is left untouched.
            var sel = GetValue(SelectionProperty);
            var selection = sel as GraphSelection;
            if (selection == null && sel is ILookup)
            {
                selection = ((ILookup)sel).Lookup<GraphSelection>();
            }
            if (selection != null)
            {
                selection.Graph = newGraph;
            }

            Invalidate();
        }

        /// <summary>
        /// Removing an item clears it as the current item and removes its highlight, so no marker
        /// refers to a removed item.
        /// </summary>
        private void OnItemRemoved<TM>(object sender, ItemEventArgs<TM> args) where TM : class, IModelItem
        {
            if (args.Item == CurrentItem)
            {
                CurrentItem = null;
            }
            // The highlight marker is created here if none is set yet.
            if (HighlightIndicatorManager.Selection.IsSelected(args.Item))
            {
                HighlightIndicatorManager.Selection.SetSelected(args.Item, false);
            }
        }

        /// <summary>
        /// Clearing the graph raises no per-item removal events here. A full repaint is requested
        /// instead.
        /// </summary>
        private void OnGraphCleared(object sender, EventArgs eventArgs)
        {
            Invalidate();
        }

        /// <summary>
        /// Creates a new <see cref="IGraph"/> that is the default
        /// value for the <see cref="Graph"/> property.
        /// </summary>
        /// <returns>A newly created <see cref="IGraph"/>.</returns>
        protected virtual IGraph CreateGraph()
        {
            return new DefaultGraph();
        }

        /// <summary>
        /// Gets or sets the underlying graph data source.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public IGraph Graph
        {
            get
            {
                // Creates a DefaultGraph on first read if none is set. Storing it raises
                // GraphChanged with a null old value.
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
                if (value == null) throw new ArgumentNullException();
                SetValue(GraphProperty, value);
            }
        }

        /// <summary>
        /// Fires when the <see cref="GraphProperty"/> has changed.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public event DependencyPropertyChangedEventHandler GraphChanged
        {
            add
            {
                // A lock-free add. The loop repeats until CompareExchange succeeds against the
                // delegate it combined with, so concurrent adds and removes never drop a handler.
                DependencyPropertyChangedEventHandler dependencyPropertyChanged = graphChanged;
                DependencyPropertyChangedEventHandler current;
                do
                {
                    current = dependencyPropertyChanged;
                    DependencyPropertyChangedEventHandler combination = (DependencyPropertyChangedEventHandler)Delegate.Combine(current, value);
                    dependencyPropertyChanged = System.Threading.Interlocked.CompareExchange(ref this.graphChanged, combination, current);
                }
                while (!ReferenceEquals(dependencyPropertyChanged, current));
            }
            remove
            {
                DependencyPropertyChangedEventHandler dependencyPropertyChanged = graphChanged;
                DependencyPropertyChangedEventHandler current;
                do
                {
                    current = dependencyPropertyChanged;
                    DependencyPropertyChangedEventHandler removal = (DependencyPropertyChangedEventHandler)Delegate.Remove(current, value);
                    dependencyPropertyChanged = System.Threading.Interlocked.CompareExchange(ref this.graphChanged, removal, current);
                }
                while (!ReferenceEquals(dependencyPropertyChanged, current));
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly DependencyProperty GraphProperty = DependencyProperty.Register("Graph", typeof(IGraph), typeof(GraphControl),
                                                                                              new FrameworkPropertyMetadata(null, OnGraphChanged));

        private static void OnSelectionChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var o = (GraphControl)source;
            var newGraphSelection = (IGraphSelection)e.NewValue;
            var oldGraphSelection = (IGraphSelection)e.OldValue;
            o.OnSelectionChanged(oldGraphSelection, newGraphSelection);
        }

        /// <summary>
        /// Called when the value of the <see cref="Selection"/> property changes.
        /// </summary>
        /// <param name="oldGraphSelection">The old value of the property.</param>
        /// <param name="newGraphSelection">The new value of the property.</param>
        protected virtual void OnSelectionChanged(IGraphSelection oldGraphSelection, IGraphSelection newGraphSelection)
        {
            if (GetValue(SelectionIndicatorManagerProperty) != null)
            {
                SelectionIndicatorManager.Selection = newGraphSelection;
            }

            if (SelectionModelChanged != null)
            {
                SelectionModelChanged(this,
                              new DependencyPropertyChangedEventArgs(SelectionProperty,
                                  oldGraphSelection, newGraphSelection));
            }
        }

        /// <summary>
        /// Gets or sets the selection.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public IGraphSelection Selection
        {
            get
            {
                var selection = GetValue(SelectionProperty) as IGraphSelection;
                if (selection == null)
                {
                    SetValue(SelectionProperty, CreateSelection());
                    return (IGraphSelection)GetValue(SelectionProperty);
                }
                return selection;
            }
            set
            {
                if (value == null) throw new ArgumentNullException();
                SetValue(SelectionProperty, value);
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly DependencyProperty SelectionProperty = DependencyProperty.Register("Selection", typeof(IGraphSelection), typeof(GraphControl),
                                                                                                  new FrameworkPropertyMetadata(null, OnSelectionChanged));

        /// <summary>
        /// Creates a new <see cref="IGraphSelection"/> that is the default value for the <see cref="Selection"/> property.
        /// </summary>
        /// <returns>A newly created <see cref="IGraphSelection"/> instance.</returns>
        protected virtual IGraphSelection CreateSelection()
        {
            return new GraphSelection(Graph);
        }

        private static void OnExecutedFitBounds(object commandTarget, ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
            var gc = commandTarget as GraphControl;
            if (gc != null)
            {
                // Animates only if the FitContentCommand flag is set in AnimatedViewportChanges.
                // Other flags in the mask do not matter.
                var isAnimated = (gc.AnimatedViewportChanges & ViewportAnimation.FitContentCommand) == ViewportAnimation.FitContentCommand;
                // The parameter may be an InsetsD, or any IConvertible read with invariant
                // culture. For example, the string "10" gives uniform insets of 10. Anything else,
                // including null, uses the default insets.
                if (executedRoutedEventArgs.Parameter is InsetsD)
                {
                    gc.FitGraphBounds((InsetsD)executedRoutedEventArgs.Parameter, isAnimated);
                }
                else if (executedRoutedEventArgs.Parameter is IConvertible)
                {
                    gc.FitGraphBounds(new InsetsD(((IConvertible)executedRoutedEventArgs.Parameter).ToDouble(CultureInfo.InvariantCulture.NumberFormat)), isAnimated);
                }
                else
                {
                    gc.FitGraphBounds(null, isAnimated);
                }
                executedRoutedEventArgs.Handled = true;
            }
        }

        /// <summary>
        /// Adjusts the viewport so that the graph fits using the specified <paramref name="insets"/>.
        /// The default for <paramref name="insets"/> is <code>InsetsD(1.0)</code>.
        /// </summary>
        /// <param name="insets">The insets. The default is <code>InsetsD(1.0)</code></param>
        /// <param name="animated">determines whether this operation is animated or applied immediately.</param>
        [NotNull]
        public virtual Task FitGraphBounds(InsetsD? insets = null, bool animated = false)
        {
            // Null means uniform insets of 1.0.
            insets ??= new InsetsD(1.0);
            UpdateContentRect(insets.Value, ContentGroup);
            // A transformed view is fitted through an explicit viewport. Otherwise the plain
            // content fit is used.
            if (IsViewTransformed())
            {
                var newModelBounds = GetModelBounds(insets.Value, false);
                // Clamps each side to at least 0.1, so a flat graph still gives a usable viewport.
                // For example, bounds of 200 by 0 become 200 by 0.1.
                var newSize = new SizeD(Math.Max(newModelBounds.Width, .1), Math.Max(newModelBounds.Height, .1));
                var newViewport = RectD.FromRect(newModelBounds.TopLeft, newSize);
                return FitViewport(newViewport, SetViewportAnimated, animated);
            }
            return FitContent(animated);
        }

        /// <summary>
        /// Saves the current graph as a GraphML file.
        /// </summary>
        /// <param name="stream">The stream to write to.</param>
        public virtual void SaveFile([NotNull] Stream stream)
        {
            GetGraphMLIOHandler().PerformExport(Graph, stream, null);
        }

        private GraphMLIOHandler graphMLIOHandler;

        /// <summary>
        /// Gets/sets an instance of <see cref="GraphMLIOHandler"/> that will be used to read and write
        /// GraphML files.
        /// </summary>
        /// <value>
        /// The graph ML IO handler.
        /// </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public GraphMLIOHandler GraphMLIOHandler
        {
            get
            {
                if (graphMLIOHandler == null)
                {
                    graphMLIOHandler = new GraphMLIOHandler();
                }
                return graphMLIOHandler;
            }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                graphMLIOHandler = value;
            }
        }

        [NotNull]
        internal GraphMLIOHandler GetGraphMLIOHandler()
        {
            return GraphMLIOHandler;
        }

        /// <summary>
        /// Saves the current graph as a GraphML file.
        /// </summary>
        /// <param name="filename">name of the file to save.</param>
        public virtual void SaveFile([NotNull] string filename)
        {
            GetGraphMLIOHandler().PerformExport(Graph, filename);
        }

        /// <summary>
        /// Saves the current graph as a GraphML file.
        /// </summary>
        /// <param name="writer">The <see cref="TextWriter"/> to write to.</param>
        public virtual void SaveFile([NotNull] TextWriter writer)
        {
            GetGraphMLIOHandler().PerformExport(Graph, writer);
        }

        /// <summary>
        /// Opens the GraphML file described by the given file info.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method simply reads the GraphML XML file contained in the given
        /// file. It does not add any other style information that is not
        /// specified in the GraphML file itself.
        /// </para>
        /// <para>
        /// Note that this method will <em>not</em> modify any
        /// <see cref="Clipboard"/> settings.
        /// </para>
        /// </remarks>
        public virtual void OpenFile([NotNull] FileInfo fileInfo)
        {
            OpenFile(fileInfo.FullName);
        }

        /// <summary>
        /// Opens a GraphML file with the given file name.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method simply reads the GraphML XML file contained in the given
        /// file. It does not add any other style information that is not
        /// specified in the GraphML file itself.
        /// </para>
        /// <para>
        /// Note that this method will <em>not</em> modify any
        /// <see cref="Clipboard"/> settings.
        /// </para>
        /// </remarks>
        public virtual void OpenFile([NotNull] string filename)
        {
            // Loading replaces the contents of the current Graph instance. The Graph property
            // itself keeps the same object, so GraphChanged does not fire.
            ReadGraphML(filename);
        }

        /// <summary>
        /// Reads a GraphML file from the specified stream into the current graph.
        /// </summary>
        /// <param name="stream">The stream to read from.</param>
        public virtual void OpenFile([NotNull] Stream stream)
        {
            // read graph
            GetGraphMLIOHandler().PerformImport(Graph, stream);
            ArrangeView();
        }

        /// <summary>
        /// Reads a GraphML file from the specified <see cref="TextReader"/> into the current graph.
        /// </summary>
        /// <param name="reader">The <see cref="TextReader"/> to read from.</param>
        public virtual void OpenFile([NotNull] TextReader reader)
        {
            // read graph
            GetGraphMLIOHandler().PerformImport(Graph, reader);
            ArrangeView();
        }

        private void ReadGraphML(string filename)
        {
            // read graph
            GetGraphMLIOHandler().PerformImport(Graph, filename);
            ArrangeView();
        }

        private void ArrangeView()
        {
            // Fits the view to the imported graph first, then lets the view model manager catch
            // up, if the graph has one.
            FitGraphBounds();

            var mgr = Graph2DViewHelper.GetViewModelManager(Graph);
            if (mgr != null)
            {
                mgr.Update();
            }
        }

        /// <summary>
        /// CommandManager does not notice dependency property changes by itself. Requerying updates
        /// the enabled state of bound buttons and menu items.
        /// </summary>
        private static void OnFileOperationsEnabled(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // invalidate RequerySuggested to trigger CanExecute calls
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Gets or sets a value indicating whether the load and save commands are enabled.
        /// This allows to write applications where only some hosted GraphControls should
        /// support load and save operations.
        /// </summary>
        /// <remarks>
        /// This property is set to <code>false</code> by default.
        /// </remarks>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [DefaultValue(false)]
        public bool FileOperationsEnabled
        {
            get
            {
                return (bool)GetValue(FileOperationsEnabledProperty);
            }
            set
            {
                SetValue(FileOperationsEnabledProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="FileOperationsEnabled"/> dependency property.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly DependencyProperty FileOperationsEnabledProperty
            = DependencyProperty.Register("FileOperationsEnabled",
            typeof(bool), typeof(GraphControl),
            new FrameworkPropertyMetadata(false, OnFileOperationsEnabled));

        /// <summary>
        /// Gets or sets the clipboard.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public GraphClipboard Clipboard
        {
            get
            {
                // The setter accepts null, but the next read replaces null with a new clipboard.
                if ((GraphClipboard)GetValue(ClipboardProperty) == null)
                {
                    SetValue(ClipboardProperty, CreateClipboard());
                }
                return (GraphClipboard)GetValue(ClipboardProperty);
            }
            set
            {
                SetValue(ClipboardProperty, value);
            }
        }

        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly DependencyProperty ClipboardProperty = DependencyProperty.Register("Clipboard", typeof(GraphClipboard), typeof(GraphControl),
                                                                                                  new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Creates a new <see cref="GraphClipboard"/> that is the default value for the <see cref="Clipboard"/> property.
        /// </summary>
        /// <returns>A newly created <see cref="GraphClipboard"/>.</returns>
        protected virtual GraphClipboard CreateClipboard()
        {
            return new GraphClipboard();
        }

        /// <summary>
        /// The protected hook runs before the routed CurrentItemChanged event, so the focus marker
        /// is already updated when bubbling handlers run.
        /// </summary>
        private static void OnCurrentItemChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((GraphControl)source).OnCurrentItemChanged((IModelItem)e.OldValue, (IModelItem)e.NewValue);
            RoutedPropertyChangedEventArgs<IModelItem> args = new RoutedPropertyChangedEventArgs<IModelItem>(
                (IModelItem)e.OldValue, (IModelItem)e.NewValue, CurrentItemChangedEvent);
            ((GraphControl)source).RaiseEvent(args);
        }

        /// <summary>
        /// Called when the value of the <see cref="CurrentItem"/> property changes.
        /// </summary>
        /// <param name="oldItem">The old value of the property.</param>
        /// <param name="newItem">The new value of the property.</param>
        protected virtual void OnCurrentItemChanged([CanBeNull] IModelItem oldItem, [CanBeNull] IModelItem newItem)
        {
            // The focus marker always follows CurrentItem. Setting CurrentItem to null clears the
            // focus.
            FocusIndicatorManager.FocusedItem = newItem;
        }

        /// <summary>Gets or sets the current item of this control. The current item is
        /// the item of the graph that is the current logical focus. This is typically
        /// a selected node which has been picked from the graph by the user, e.g. by
        /// clicking on it or navigating through the graph with the keyboard.</summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false), CanBeNull]
        public IModelItem CurrentItem
        {
            get { return (IModelItem)GetValue(CurrentItemProperty); }
            set { SetValue(CurrentItemProperty, value); }
        }

        /// <summary>
        /// The DependencyProperty for the <see cref="CurrentItem"/> property.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false), NotNull]
        public static readonly DependencyProperty CurrentItemProperty = DependencyProperty.Register("CurrentItem", typeof(IModelItem), typeof(GraphControl),
                                                                                                    new FrameworkPropertyMetadata((IModelItem)null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnCurrentItemChanged));
        /// <summary>The routed event to raise when the <see cref="CurrentItem"/> property has changed.</summary>
        [NotNull, Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public static readonly RoutedEvent CurrentItemChangedEvent = EventManager.RegisterRoutedEvent("CurrentItemChanged", RoutingStrategy.Bubble,
                                                                                                    typeof(RoutedPropertyChangedEventHandler<IModelItem>), typeof(GraphControl));

        /// <summary>Event that is raised when the <see cref="CurrentItem"/> property has changed.</summary>
        public event RoutedPropertyChangedEventHandler<IModelItem> CurrentItemChanged
        {
            add { AddHandler(CurrentItemChangedEvent, value); }
            remove { RemoveHandler(CurrentItemChangedEvent, value); }
        }

        /// <summary>
        /// Provides access to a routed command which, when executed, sets the currently focused item
        /// to the item obtained from the parameter.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true), NotNull]
        public static readonly RoutedUICommand SetCurrentItemCommand;

        private static void HandleSetCurrentItem([CanBeNull] object sender, [CanBeNull] ExecutedRoutedEventArgs e)
        {
            GraphControl gc = sender as GraphControl;
            if (gc != null)
            {
                // A null parameter clears the current item but leaves the event unhandled. A
                // parameter that is not an IModelItem is ignored.
                if (e.Parameter == null)
                {
                    gc.CurrentItem = null;
                }
                else
                {
                    IModelItem item = e.Parameter as IModelItem;
                    if (item != null)
                    {
                        gc.CurrentItem = item;
                        e.Handled = true;
                    }
                }
            }
        }

        [CanBeNull]
        private OpenFileDialog openFileDialog;
        [CanBeNull]
        private SaveFileDialog saveFileDialog;

        /// <summary>
        /// Event that is raised when the <see cref="SelectionIndicatorManager"/> property has changed.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        internal event DependencyPropertyChangedEventHandler SelectionIndicatorManagerChanged;

        /// <summary>
        /// Event that is raised when the <see cref="HighlightIndicatorManager"/> property has changed.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        internal event DependencyPropertyChangedEventHandler HighlightIndicatorManagerChanged;

        /// <summary>
        /// Event that is raised when the <see cref="FocusIndicatorManager"/> property has changed.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        internal event DependencyPropertyChangedEventHandler FocusIndicatorManagerChanged;

        /// <summary>
        /// Event that is raised when the <see cref="Selection"/> property has changed.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        internal event DependencyPropertyChangedEventHandler SelectionModelChanged;

        /// <summary>
        /// Event that is raised when the <see cref="GraphModelManager"/> property has changed.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        internal event DependencyPropertyChangedEventHandler GraphModelManagerChanged;

        /// <summary>
        /// Provides a routed command which, when executed, will fit the graph within the view port.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false), NotNull]
        public static readonly RoutedUICommand FitGraphBoundsCommand;

        /// <summary>
        /// Provides a routed command which, when executed, will zoom to the <see cref="CurrentItem"/> so that the element becomes visible.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false), NotNull]
        public static readonly RoutedUICommand ZoomToCurrentItemCommand;

        /// <summary>
        /// Sets the type of the automation peer that is created for <see cref="GraphControl"/> instances.
        /// </summary>
        /// <param name="type">The automation peer type or <code>null</code> to use the default type.</param>
        public static void SetAutomationPeerType([CanBeNull] Type type)
        {
            automationPeerType = type;
        }

        /// <summary>
        /// Returns an automation peer for the <see cref="GraphControl"/>.
        /// </summary>
        /// <returns>A new automation peer for the <see cref="GraphControl"/>.</returns>
        [CanBeNull]
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            try
            {
                // An explicitly set peer type wins. Otherwise the type is resolved by name. A
                // missing type, a missing constructor taking a GraphControl, or any exception
                // during creation gives no automation peer instead of an error.
                var type = automationPeerType ?? Type.GetType(
                             "zaldaNia.Controls.Automation.GraphControlAutomationPeer, zaldaNia.belsaLix.Viewer.Automation"
                           );
                if (type == null)
                {
                    return null;
                }
                var cInf = type.GetConstructor(new[] { typeof(GraphControl) });
                return cInf == null ? null : (AutomationPeer)cInf.Invoke(new object[] { this });
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal sealed class GraphChangedEventArgs<T> : EventArgs
        {
            public T NewValue { get; set; }
            public T OldValue { get; set; }
        }

        internal sealed class DataContextObserver<T> : FrameworkElement
        {
            public static readonly DependencyProperty ValueProperty
              = DependencyProperty.Register("Value", typeof(T),
              typeof(DataContextObserver<T>), new PropertyMetadata(default(T),
              OnValuePropertyChanged));

            public DataContextObserver(object dataContext, BindingBase binding)
            {
                // The empty BeginInit/EndInit pair marks the observer as initialized. It is never
                // part of a visual tree, so nothing else would do this.
                BeginInit();
                EndInit();
                DataContext = dataContext;
                BindingOperations.SetBinding(this, ValueProperty, binding);
            }

            private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {
                ((DataContextObserver<T>)d).OnValuePropertyChanged((T)e.OldValue, (T)e.NewValue);
            }

            public T Value
            {
                get
                {
                    // Re-applying the existing binding forces a fresh read from the source, so
                    // Value reflects the current state even without change notifications.
                    var temp = BindingOperations.GetBindingBase(this, ValueProperty);
                    if (temp != null)
                        BindingOperations.SetBinding(this, ValueProperty, temp);
                    return (T)GetValue(ValueProperty);
                }
                set { SetValue(ValueProperty, value); }
            }

            private EventHandler<GraphChangedEventArgs<T>> graphChanged;

            private void OnValuePropertyChanged(T oldValue, T newValue)
            {
                if (graphChanged != null)
                    graphChanged(this, new GraphChangedEventArgs<T>
                    { NewValue = newValue, OldValue = oldValue });
            }

            internal event EventHandler<GraphChangedEventArgs<T>> ValueChanged
            {
                add
                {
                    // A lock-free add. If another thread replaced the delegate between the read
                    // and the CompareExchange, the loop retries with the newer delegate, so no
                    // handler is lost.
                    EventHandler<GraphChangedEventArgs<T>> handler = graphChanged;
                    EventHandler<GraphChangedEventArgs<T>> temp;
                    do
                    {
                        temp = handler;
                        handler = System.Threading.Interlocked.CompareExchange<EventHandler<GraphChangedEventArgs<T>>>
                            (ref graphChanged, temp + value, temp);
                    } while (!ReferenceEquals(handler, temp));
                }
                remove
                {
                    EventHandler<GraphChangedEventArgs<T>> handler = graphChanged;
                    EventHandler<GraphChangedEventArgs<T>> temp;
                    do
                    {
                        temp = handler;
                        handler = System.Threading.Interlocked.CompareExchange<EventHandler<GraphChangedEventArgs<T>>>
                            (ref graphChanged, temp - value, temp);
                    } while (!ReferenceEquals(handler, temp));
                }
            }
        }

        private class InstanceContextImpl : ExpandableInstanceContext
        {
            private readonly GraphControl graphControl;

            public InstanceContextImpl(GraphControl owner)
            {
                graphControl = owner;
            }

            /// <summary>
            /// Each lookup returns the live property value, so a request may create the default
            /// graph, selection or markers on first use. Other types go to the base lookup.
            /// </summary>
            public override object Lookup(object context, Type type)
            {
                if (type == typeof(IGraph))
                {
                    return graphControl.Graph;
                }
                if (type == typeof(GraphModelManager))
                {
                    return graphControl.GraphModelManager;
                }
                if (type == typeof(INodeMarker<IModelItem>))
                {
                    return graphControl.SelectionIndicatorManager;
                }
                if (type == typeof(IHighlightMarker<IModelItem>))
                {
                    return graphControl.HighlightIndicatorManager;
                }
                if (type == typeof(IFocusMarker<IModelItem>))
                {
                    return graphControl.FocusIndicatorManager;
                }
                if (type == typeof(IGraphSelection))
                {
                    return graphControl.Selection;
                }
                if (type == typeof(ISelection<IModelItem>))
                {
                    return graphControl.Selection;
                }
                if (type == typeof(GraphClipboard))
                {
                    return graphControl.Clipboard;
                }
                if (type == typeof(GraphMLIOHandler))
                {
                    return graphControl.GraphMLIOHandler;
                }
                return base.Lookup(context, type);
            }
        }

        private class ControlLookupImpl : ExpandableInstanceContext
        {
            private readonly GraphControl graphControl;

            public ControlLookupImpl(GraphControl owner)
            {
                graphControl = owner;
            }

            public override object Lookup(object context, Type type)
            {
                if (type == typeof(IHitTester<IModelItem>))
                {
                    return graphControl.GraphModelManager.HitTester;
                }
                if (type == typeof(IHitTester<INode>))
                {
                    return graphControl.GraphModelManager.GetHitTester<INode>();
                }
                if (type == typeof(IHitTester<IEdge>))
                {
                    return graphControl.GraphModelManager.GetHitTester<IEdge>();
                }
                if (type == typeof(IHitTester<ILabel>))
                {
                    return graphControl.GraphModelManager.GetHitTester<ILabel>();
                }
                if (type == typeof(IHitTester<IPort>))
                {
                    return graphControl.GraphModelManager.GetHitTester<IPort>();
                }
                if (type == typeof(IHitTester<IBend>))
                {
                    return graphControl.GraphModelManager.GetHitTester<IBend>();
                }
                if (type == typeof(IHitTester<ILabelOwner>))
                {
                    return graphControl.GraphModelManager.GetHitTester<ILabelOwner>();
                }
                if (type == typeof(IHighlightMarker<IModelItem>))
                {
                    return graphControl.HighlightIndicatorManager;
                }
                if (type == typeof(IGraph))
                {
                    return graphControl.Graph;
                }
                if (type == typeof(IGraphSelection))
                {
                    return graphControl.Selection;
                }
                if (type == typeof(ViewModelManager))
                {
                    return Graph2DViewHelper.GetViewModelManager(graphControl.Graph);
                }
                return base.Lookup(context, type);
            }
        }

        private static void OnZoomToCurrentItem(object sender, ExecutedRoutedEventArgs e)
        {
            GraphControl gc = sender as GraphControl;
            // With no current item, the command stays unhandled.
            if (gc != null && gc.CurrentItem != null)
            {
                e.Handled = ZoomTo(gc, gc.CurrentItem);
            }
        }

        private static void OnCanExecuteZoomToCurrentItem(object target, CanExecuteRoutedEventArgs e)
        {
            GraphControl control = target as GraphControl;
            if (control != null && control.NavigationCommandsEnabled)
            {
                e.CanExecute = true;
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Zooms to the given item.
        /// </summary>
        /// <param name="gc">The <see cref="CanvasControl"/> to use for zooming.</param>
        /// <param name="currentItem">The item to zoom to.</param>
        /// <returns><code>true</code> if zooming has succeeded; otherwise <code>false</code>.</returns>
        private static bool ZoomTo([NotNull]CanvasControl gc, [NotNull]ILookup currentItem)
        {
            // Only items that expose IModelItem2 through lookup have bounds to zoom to. For any
            // other item the method returns false.
            IModelItem2 item2 = currentItem.Lookup<IModelItem2>();
            if (item2 != null)
            {
                InsetsD margin = gc.ContentMargins;
                if (gc.IsViewTransformed())
                {
                    RectD itemBounds = item2.GetBounds(gc.CanvasContext);

                    RectD clippedItemBounds = RectD.Empty;
                    // Adding the four transformed corners builds the view-space bounding box of
                    // the item, which also holds for a rotated view.
                    clippedItemBounds += gc.GetViewCoordinates(itemBounds.TopLeft);
                    clippedItemBounds += gc.GetViewCoordinates(itemBounds.TopRight);
                    clippedItemBounds += gc.GetViewCoordinates(itemBounds.BottomRight);
                    clippedItemBounds += gc.GetViewCoordinates(itemBounds.BottomLeft);

                    double newZoom = 1;
                    var viewSize = gc.InnerSize;
                    // Available space is the inner size minus the content margins. For example,
                    // 800 wide minus 10 + 10 insets gives 780.
                    double availableWidth = viewSize.Width - margin.HorizontalInsets;
                    double availableHeight = viewSize.Height - margin.VerticalInsets;
                    // Zoom stays at 1 unless the item overflows the available space.
                    if (clippedItemBounds.Width > availableWidth || clippedItemBounds.Height > availableHeight)
                    {
                        var currentBounds = gc.GetTransformedSize(itemBounds);
                        if (currentBounds.Width <= 0 && currentBounds.Height <= 0)
                        {
                            newZoom = availableHeight / currentBounds.Height;
                        }
                        else if (currentBounds.Height <= 0)
                        {
                            newZoom = availableWidth / currentBounds.Width;
                        }
                        else
                        {
                            // The smaller ratio keeps both sides inside. For example, an item of
                            // 1560 by 290 in 780 by 580 gives min(0.5, 2) = 0.5.
                            newZoom = Math.Min(availableWidth / currentBounds.Width, availableHeight / currentBounds.Height);
                        }
                    }
                    PointD worldPointInCenterView = gc.DisplayToWorld(new PointD(
                                                                          clippedItemBounds.X + clippedItemBounds.Width / 2 - availableWidth / 2 / newZoom - margin.Left / newZoom,
                                                                          clippedItemBounds.Y + clippedItemBounds.Height / 2 - availableHeight / 2 / newZoom - margin.Top / newZoom));
                    PointD centerWorldTopLeft = gc.GetViewCoordinates(gc.CenterSourceOfScalingOperations(PointD.Origin, worldPointInCenterView, newZoom));
                    PointD centerWorldTopRight = gc.GetViewCoordinates(gc.CenterSourceOfScalingOperations(new PointD(gc.GetContentWidth(), 0), worldPointInCenterView, newZoom));
                    PointD centerWorldBottomLeft = gc.GetViewCoordinates(gc.CenterSourceOfScalingOperations(new PointD(0, gc.GetContentHeight()), worldPointInCenterView, newZoom));
                    RectD centerWorldBounds = new RectD(centerWorldTopLeft, new SizeD(
                                                                     centerWorldTopLeft.GetDistanceTo(centerWorldTopRight),
                                                                     centerWorldBottomLeft.GetDistanceTo(centerWorldTopLeft)));
                    PointD newCenter = gc.DisplayToWorld(CanvasControl.CenterToSource(gc, centerWorldBounds));
                    double newCenterX = worldPointInCenterView.X - newCenter.X / 2 / newZoom;
                    double newCenterY = worldPointInCenterView.Y - newCenter.Y / 2 / newZoom;
                    newCenter = new PointD(newCenterX, newCenterY);

                    // Both paths animate under the ZoomToCurrentItemCommand animation kind and
                    // report success.
                    gc.ViewportAnimator.AnimateTo(newCenter, newZoom, ViewportAnimation.ZoomToCurrentItemCommand);
                    return true;
                }
                RectD innerClippedItemBounds = item2.GetBounds(gc.CanvasContext);
                SizeD innerSize = gc.InnerSize;

                double zoom;
                RectD clippedViewport;
                PointD logicalContentOffsetInViewCoordinates;
                CanvasControl.GetViewport(gc, innerClippedItemBounds, innerSize,
                                          margin, false,
                                          out zoom, out clippedViewport, out logicalContentOffsetInViewCoordinates);
                // If the computed viewport is off-center, the inner size is grown by the offset
                // and the viewport is computed once more.
                PointD delta = CanvasControl.CenterToSource(gc, clippedViewport);
                if (delta.X != 0 || delta.Y != 0)
                {
                    innerSize = new SizeD(innerSize.Width + delta.X, innerSize.Height + delta.Y);
                    CanvasControl.GetViewport(gc, innerClippedItemBounds, innerSize,
                                              margin, false,
                                              out zoom, out clippedViewport, out logicalContentOffsetInViewCoordinates);
                }
                gc.ViewportAnimator.AnimateTo(logicalContentOffsetInViewCoordinates, zoom, ViewportAnimation.ZoomToCurrentItemCommand);
                return true;
            }
            return false;
        }
    }
}
