using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// An input mode for selecting, deleting, resizing, reparenting and labeling the stripes of tables.
  /// </summary>
  /// <seealso cref="GraphEditorInputMode"/>
  public class StripeSelectionInputMode : CompositeInputMode
  {
    /// <summary>
    /// A list of predefined <see cref="ICommand">commands</see> which are handled in the <see cref="OnKeyboardModeChanged">OnKeyboardModeChanged</see>
    /// method.
    /// </summary>
    private static readonly List<ICommand> Commands = new List<ICommand>
    {
        GraphCommands.SelectItemCommand,
        GraphCommands.DeselectItemCommand,
        GraphCommands.ToggleItemSelectionCommand,
        GraphCommands.EditLabelCommand,
        GraphCommands.AddLabelCommand,
        GraphCommands.DeselectAllCommand,
        ApplicationCommands.SelectAll,
        ApplicationCommands.Delete
    };

    private StripeResizeInputMode resizeInputMode;
    private int resizeStripeInputModePriority;
    private IStripeReparentHandler reparentStripeHandler;
    private StripeHeaderDragMode reparentInputMode;
    private IInputModeContext childInputModeContext;
    private int reparentStripeInputModePriority;
    private StripeDragInputMode stripeDropMode;
    private int stripeDropInputModePriority = 70;
    private CommandInputMode keyboardMode;
    private TextEditorInputMode textEditorInputMode;
    private int textEditorInputModePriority = 100;
    private StripeTypes labelEditableItems = StripeTypes.All;
    private bool autoRemoveEmptyLabels = true;
    private int keyboardModePriority;
    private ClickRecognizer clickMode;
    private StripeTypes deletableItems = StripeTypes.All;
    private StripeTypes selectableItems = StripeTypes.All;
    private StripeTypes clickSelectableItems = StripeTypes.All;
    private int clickInputModePriority;
    private bool labelEditingAllowed = true;
    private bool labelAddingAllowed = true;
    private IEventFilter multiSelectionRecognizer = InputGestures.ControlPressed;
    private StripeHitParts clickSelectableRegions = StripeHitParts.Header;
    private CollectionCanvasModel<IStripe> selectionModelCanvasObjectInstaller;
    private ISelectionModel graphSelection;
    private bool synchronizeWithGraphSelection = true;
    private MixedSelection mixedSelection;
    private bool keyboardModeEnabled;
    private bool clickModeEnabled;
    private readonly StripeLabelEditor labelEditor;
    private bool textEditorInputModeEnabled;
    private ITableSelection stripeSelection;

    /// <summary>
    /// Creates a new instance of this mode.
    /// </summary>
    public StripeSelectionInputMode()
    {
      labelEditor = new StripeLabelEditor( this );
    }

    #region Resize stripe input mode stuff

    /// <summary>
    /// Gets or sets the <see cref="StripeResizeInputMode"/> to be used for resizing stripes.
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public StripeResizeInputMode ResizeInputMode
    {
      get
      {
        // Created lazily on first access; the hook sees null as the old mode so subclasses can
        // wire the default instance.
        if ( resizeInputMode == null )
        {
          OnResizeInputModeChanged( null, resizeInputMode = CreateResizeInputMode() );
        }
        return resizeInputMode;
      }
      set
      {
        // Replacing a child mode after Initialize has added the old one to this multiplexer would
        // leave the old instance active, hence the Installed check.
        if ( resizeInputMode != value )
        {
          if ( Installed )
          {
            throw new NotSupportedException( "Changing the mode while this mode is Installed is not supported." );
          }
          else
          {
            OnResizeInputModeChanged( resizeInputMode, resizeInputMode = value );
          }
        }
      }
    }

    /// <summary>
    /// A hook invoked before the old mode gets exchanged by the new mode.
    /// </summary>
    /// <param name="oldResizeStripeInputMode">The input mode to be replaced.</param>
    /// <param name="newResizeStripeInputMode">The input mode to replace the old one.</param>
    protected virtual void OnResizeInputModeChanged( StripeResizeInputMode oldResizeStripeInputMode, StripeResizeInputMode newResizeStripeInputMode )
    { }

    /// <summary>
    /// Creates the default <see cref="StripeResizeInputMode"/> returned by <see cref="ResizeInputMode"/>.
    /// </summary>
    [NotNull]
    protected virtual StripeResizeInputMode CreateResizeInputMode()
    {
      return new StripeResizeInputMode();
    }

    /// <summary>
    /// The priority of the <see cref="ResizeInputMode"/>.
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public int ResizeStripeInputModePriority
    {
      get { return resizeStripeInputModePriority; }
      set { resizeStripeInputModePriority = value; }
    }

    #endregion

    #region Reparent stripe handler stuff

    /// <inheritdoc/>
    protected override object LookupService( Type type )
    {
      // Exposes the reparent handler through this mode's lookup so that child modes querying their
      // context for IStripeReparentHandler get this instance.
      if ( type == typeof( IStripeReparentHandler ) )
      {
        return ReparentStripeHandler;
      }
      return base.LookupService( type );
    }

    /// <summary>
    /// Gets or sets the <see cref="IStripeReparentHandler"/> to be used for reparenting stripes.
    /// </summary>
    [NotNull]
    public IStripeReparentHandler ReparentStripeHandler
    {
      get
      {
        if ( reparentStripeHandler == null )
        {
          OnReparentStripeHandlerChanged( null, reparentStripeHandler = CreateReparentStripeHandler() );
        }
        return reparentStripeHandler;
      }
      set
      {
        // The property is never null: the getter creates a default lazily and the setter rejects
        // null.
        if ( value == null )
        {
          throw new ArgumentNullException( "value" );
        }
        if ( reparentStripeHandler != value )
        {
          OnReparentStripeHandlerChanged( reparentStripeHandler, reparentStripeHandler = value );
        }
      }
    }

    /// <summary>
    /// A hook invoked before the old handler gets exchanged by the new handler.
    /// </summary>
    /// <param name="oldReparentStripeHandler">The handler to be replaced.</param>
    /// <param name="newReparentStripeHandler">The handler to replace the old one.</param>
    protected virtual void OnReparentStripeHandlerChanged( IStripeReparentHandler oldReparentStripeHandler, IStripeReparentHandler newReparentStripeHandler )
    { }

    /// <summary>
    /// Creates the <see cref="IStripeReparentHandler"/> used as default value for <see cref="ReparentStripeHandler"/>.
    /// </summary>
    protected virtual IStripeReparentHandler CreateReparentStripeHandler()
    {
      return new StripeReparentMode();
    }
    #endregion

    #region ReparentInputMode stuff

    /// <summary>
    /// Gets or sets the <see cref="StripeHeaderDragMode"/> to be used for reparenting stripes.
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public StripeHeaderDragMode ReparentInputMode
    {
      get
      {
        if ( reparentInputMode == null )
        {
          OnReparentInputModeChanged( null, reparentInputMode = CreateReparentInputMode() );
        }
        return reparentInputMode;
      }
      set
      {
        if ( reparentInputMode != value )
        {
          if ( Installed )
          {
            throw new NotSupportedException( "Changing the mode while this mode is Installed is not supported." );
          }
          else
          {
            OnReparentInputModeChanged( reparentInputMode, reparentInputMode = value );
          }
        }
      }
    }

    /// <summary>
    /// A hook invoked before the old mode gets exchanged by the new mode.
    /// </summary>
    /// <param name="oldReparentStripeInputMode">The input mode to be replaced.</param>
    /// <param name="newReparentStripeInputMode">The input mode to replace the old one.</param>
    protected virtual void OnReparentInputModeChanged( StripeHeaderDragMode oldReparentStripeInputMode, StripeHeaderDragMode newReparentStripeInputMode )
    { }

    /// <summary>
    /// Creates the default <see cref="StripeHeaderDragMode"/> returned by <see cref="ReparentInputMode"/>.
    /// </summary>
    [NotNull]
    protected virtual StripeHeaderDragMode CreateReparentInputMode()
    {
      // The drag mode only starts on a movable header, and only when no selection handle of an
      // enclosing editor lies at the same spot, so handles keep priority.
      return new StripeHeaderDragMode {
          HitTester = HitTests.Create( new HitTestDelegate( IsDraggableHeaderHit ) )
      };
    }

    private IInputModeContext ChildInputModeContext
    {
      get
      {
        // Created once and reused, so repeated hit tests during header dragging do not allocate a
        // new context each time.
        if ( childInputModeContext == null )
        {
          childInputModeContext = CreateModeContext();
        }
        return childInputModeContext;
      }
    }

    /// <summary>
    /// Returns whether a stripe header that can be moved is hit at the given location.
    /// </summary>
    /// <remarks>No header is hit if a selection handle of the enclosing <see cref="GraphEditorInputMode"/> is hit there.</remarks>
    private bool IsDraggableHeaderHit( PointD location, ICanvasContext context )
    {
      if ( Canvas == null )
      {
        return false;
      }
      // When embedded in a GraphEditorInputMode, a handle hit of a selected graph item wins over a
      // header drag at that location.
      GraphEditorInputMode editorInputMode = LookupExtensions.Get<GraphEditorInputMode>( InputModeContext );
      if ( editorInputMode != null )
      {
        IEnumerable<IModelItem> objects = editorInputMode.EnumerateSelectionHandleHits( location, new[] { GraphItemTypes.All }, editorInputMode.GraphSelectionModel.IsSelected, ChildInputModeContext );
        // Only the presence of any hit matters, so the enumeration stops after the first element.
        if ( objects.GetEnumerator().MoveNext() )
        {
          return false;
        }
      }
      INode tableNode = FindNodeAt( Canvas, InputModeContext, location );
      if ( tableNode == null )
      {
        return false;
      }
      // Without a canvas control the default hit test context is used, so hit testing still works
      // when this mode runs without a control.
      ICanvasContext hitContext = InputModeContext.CanvasControl != null ? InputModeContext.CanvasControl.Context : HitTestContext.Default;
      TableHitTester hitTester = LookupExtensions.Get<TableHitTester>( tableNode );
      if ( hitTester == null )
      {
        return false;
      }
      // A header counts as draggable only if its stripe provides an IPositionHandle.
      return hitTester.EnumerateHits( hitContext, location, tableNode ).Any( IsMovableHeader );
    }

    /// <summary>
    /// The priority of the <see cref="ReparentInputMode"/>.
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public int ReparentStripeInputModePriority
    {
      get { return reparentStripeInputModePriority; }
      set { reparentStripeInputModePriority = value; }
    }
    #endregion

    #region StripeDropMode stuff

    /// <summary>
    /// The value applied to <see cref="StripeDropMode"/>'s priority.
    /// </summary>
    public int StripeDropInputModePriority
    {
      get { return stripeDropInputModePriority; }
      set { stripeDropInputModePriority = value; }
    }

    /// <summary>
    /// Gets or sets the instance of <see cref="StripeDragInputMode"/> used by this input mode.
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public StripeDragInputMode StripeDropMode
    {
      get
      {
        if ( stripeDropMode == null )
        {
          OnStripeDropModeChanged( null, stripeDropMode = CreateStripeDropMode() );
        }
        return stripeDropMode;
      }
      set
      {
        // Unlike the other mode setters, the Installed check comes before the equality check, so
        // even assigning the same instance throws while installed.
        if ( Installed )
        {
          throw new NotSupportedException( "Changing the mode while this mode is Installed is not supported." );
        }
        else
        {
          if ( stripeDropMode != value )
          {
            OnStripeDropModeChanged( stripeDropMode, stripeDropMode = value );
          }
        }
      }
    }

    /// <summary>
    /// Returns a new, disabled instance of <see cref="StripeDragInputMode"/>.
    /// </summary>
    /// <remarks>
    /// Override this method to customize this behavior.
    /// </remarks>
    [NotNull]
    protected virtual StripeDragInputMode CreateStripeDropMode()
    {
      // The drop mode is disabled by default; it is still added to the multiplexer in Initialize,
      // so enabling it later takes effect without reinstalling.
      return new StripeDragInputMode {Enabled = false};
    }

    /// <summary>
    /// A hook invoked before the old mode gets exchanged by the new mode.
    /// </summary>
    /// <param name="oldStripeDropInputMode">The input mode to be replaced.</param>
    /// <param name="newStripeDropInputMode">The input mode to replace the old one.</param>
    protected virtual void OnStripeDropModeChanged( StripeDragInputMode oldStripeDropInputMode, StripeDragInputMode newStripeDropInputMode )
    { }
    #endregion

    #region KeyboardMode stuff

    /// <summary>
    /// Gets or sets the <see cref="CommandInputMode"/> to be used for handling keyboard events
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public CommandInputMode KeyboardMode
    {
      get
      {
        if ( keyboardMode == null )
        {
          OnKeyboardModeChanged( null, keyboardMode = CreateKeyboardMode() );
        }
        return keyboardMode;
      }
      set
      {
        if ( keyboardMode != value )
        {
          if ( Installed )
          {
            throw new NotSupportedException( "Changing the mode while this mode is Installed is not supported." );
          }
          else
          {
            OnKeyboardModeChanged( keyboardMode, keyboardMode = value );
          }
        }
      }
    }

    /// <summary>
    /// Creates the default <see cref="CommandInputMode"/> returned by <see cref="KeyboardMode"/>.
    /// </summary>
    protected virtual CommandInputMode CreateKeyboardMode()
    {
      return new CommandInputMode();
    }

    /// <summary>
    /// A hook invoked before the old mode gets exchanged by the new mode. Moves the command handlers
    /// of this mode from the old mode to the new mode.
    /// </summary>
    /// <param name="oldKeyboardInputMode">The input mode to be replaced.</param>
    /// <param name="newKeyboardInputMode">The input mode to replace the old one.</param>
    protected virtual void OnKeyboardModeChanged( CommandInputMode oldKeyboardInputMode, CommandInputMode newKeyboardInputMode )
    {
      // Handlers are removed from the old mode before being added to the new one, so each command
      // has this mode's handlers registered in at most one keyboard mode.
      if ( oldKeyboardInputMode != null )
      {
        foreach ( var cmd in Commands )
        {
          oldKeyboardInputMode.RemoveCommandHandler( cmd, KeyboardInputMode_Executed, KeyboardInputMode_CanExecute );
        }
      }

      if ( newKeyboardInputMode != null )
      {
        foreach ( var cmd in Commands )
        {
          // Subclasses can suppress individual commands here; removal above is unconditional, so
          // suppressed commands are simply not re-added.
          if ( ShouldRegisterCommand( cmd ) )
          {
            newKeyboardInputMode.AddCommandHandler( cmd, KeyboardInputMode_Executed, KeyboardInputMode_CanExecute );
          }
        }
      }
    }

    /// <summary>
    /// A hook method that is called for each predefined <see cref="ICommand">command</see> and
    /// determines whether a handler for it should be registered with the keyboard mode.
    /// </summary>
    /// <remarks>
    /// By default, it returns <c>true</c>. 
    /// </remarks>
    protected virtual bool ShouldRegisterCommand( ICommand command )
    {
      return true;
    }

    private void KeyboardInputMode_CanExecute( object sender, CanExecuteRoutedEventArgs e )
    {
      // If this mode is not part of GraphEditorInputMode also handle the event so that the keyboard input
      // is not propagated to outer modes.
      var handleIfAlone = LookupExtensions.Get<GraphEditorInputMode>( InputModeContext ) == null;

      if ( e.Command == ApplicationCommands.SelectAll )
      {
        e.CanExecute = SelectableItems != StripeTypes.None;
        // In the CanExecute branches below, Handled follows the same rule: always when alone,
        // otherwise only when the command can run.
        e.Handled = handleIfAlone || e.CanExecute;
      }
      else if ( e.Command == GraphCommands.SelectItemCommand )
      {
        var stripe = e.Parameter as IStripe;
        e.CanExecute = stripe != null && MatchesStripeTypes( SelectableItems, stripe );
        e.Handled = handleIfAlone || e.CanExecute;
      }
      else if ( e.Command == GraphCommands.DeselectItemCommand )
      {
        // With no parameter, GetSelectedItem falls back to the single selected stripe; with zero
        // or several selected stripes it yields null and the command cannot execute.
        var stripe = GetSelectedItem( e.Parameter, StripeSelection ) as IStripe;
        e.CanExecute = stripe != null && StripeSelection != null && StripeSelection.IsSelected( stripe );
        e.Handled = handleIfAlone || e.CanExecute;
      }
      else if ( e.Command == GraphCommands.ToggleItemSelectionCommand )
      {
        var stripe = e.Parameter as IStripe;
        e.CanExecute = stripe != null && StripeSelection != null && MatchesStripeTypes( SelectableItems, stripe );
        e.Handled = handleIfAlone || e.CanExecute;
      }
      else if ( e.Command == GraphCommands.DeselectAllCommand )
      {
        e.CanExecute = StripeSelection != null && StripeSelection.Count > 0;
        e.Handled = handleIfAlone || e.CanExecute;
      }
      else if ( e.Command == ApplicationCommands.Delete )
      {
        var parameter = e.Parameter as IStripe;
        // A non-stripe or missing parameter falls back to checking whether anything is selected at
        // all.
        e.CanExecute = parameter != null ? CanDeleteItem( parameter ) : StripeSelection.Count > 0;
        e.Handled = handleIfAlone || e.CanExecute;
      }
      else if ( e.Command == GraphCommands.EditLabelCommand )
      {
        EditLabelCommand_CanExecute( sender, e );
      }
      else if ( e.Command == GraphCommands.AddLabelCommand )
      {
        AddLabelCommand_CanExecute( sender, e );
      }
    }

    private void KeyboardInputMode_Executed( object sender, ExecutedRoutedEventArgs e )
    {
      var enclosingInputMode = LookupExtensions.Get<GraphEditorInputMode>( InputModeContext );
      if ( e.Command == ApplicationCommands.SelectAll )
      {
        if ( SelectableItems != StripeTypes.None )
        {
          SelectAll();
          // Select All also selects graph items in an enclosing editor, so one command covers
          // stripes and graph items together.
          if ( enclosingInputMode != null && enclosingInputMode.SelectableItems != 0 )
          {
            enclosingInputMode.SelectAll();
          }
          e.Handled = true;
        }
      }
      else if ( e.Command == GraphCommands.DeselectAllCommand )
      {
        // The stripe selection is always cleared; the enclosing editor's selection is cleared only
        // if that editor allows it.
        ClearSelection();
        if ( enclosingInputMode != null && enclosingInputMode.ClearSelectionAllowed )
        {
          enclosingInputMode.ClearSelection();
        }
        e.Handled = true;
      }
      else if ( e.Command == ApplicationCommands.Delete )
      {
        if ( DeletableItems != StripeTypes.None )
        {
          // A single target stripe, from the parameter or the only selected stripe, is deleted
          // alone; otherwise the whole stripe selection is deleted, followed by the editor's own
          // selection.
          var stripe = GetSelectedItem( e.Parameter, StripeSelection ) as IStripe;
          if ( stripe != null )
          {
            DeleteItem( stripe );
          }
          else
          {
            DeleteSelectedItems();
            if ( enclosingInputMode != null && enclosingInputMode.DeletableItems != 0 )
            {
              enclosingInputMode.DeleteSelection();
            }
          }
          e.Handled = true;
        }
      }
      else if ( e.Command == GraphCommands.SelectItemCommand )
      {
        var stripe = GetSelectedItem( e.Parameter, StripeSelection ) as IStripe;
        if ( stripe != null && MatchesStripeTypes( SelectableItems, stripe ) )
        {
          StripeSelection.SetSelected( stripe, true );
          e.Handled = true;
        }
      }
      else if ( e.Command == GraphCommands.DeselectItemCommand )
      {
        var stripe = GetSelectedItem( e.Parameter, StripeSelection ) as IStripe;
        if ( stripe != null && StripeSelection.IsSelected( stripe ) )
        {
          StripeSelection.SetSelected( stripe, false );
          e.Handled = true;
        }
      }
      else if ( e.Command == GraphCommands.ToggleItemSelectionCommand )
      {
        var stripe = e.Parameter as IStripe;
        // Unlike Select and Deselect, toggle does not fall back to the single selected stripe; it
        // needs an explicit stripe parameter.
        if ( stripe != null && MatchesStripeTypes( SelectableItems, stripe ) )
        {
          StripeSelection.SetSelected( stripe, !StripeSelection.IsSelected( stripe ) );
          e.Handled = true;
        }
      }
      else if ( e.Command == GraphCommands.EditLabelCommand )
      {
        EditLabelCommand_Executed( sender, e );
      }
      else if ( e.Command == GraphCommands.AddLabelCommand )
      {
        AddLabelCommand_Executed( sender, e );
      }
    }

    /// <summary>
    /// Gets or sets the priority of the <see cref="KeyboardMode">mode</see> used for handling
    /// keyboard events.
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public int KeyboardModePriority
    {
      get { return keyboardModePriority; }
      set { keyboardModePriority = value; }
    }
    #endregion

    #region TextEditorInputMode stuff

    /// <summary>
    /// Gets or sets the <see cref="TextEditorInputMode"/> to be used for editing stripe labels.
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public TextEditorInputMode TextEditorInputMode
    {
      get
      {
        if ( textEditorInputMode == null )
        {
          OnTextEditorInputModeChanged( null, textEditorInputMode = CreateTextEditorInputMode() );
        }
        return textEditorInputMode;
      }
      set
      {
        if ( textEditorInputMode != value )
        {
          if ( Installed )
          {
            throw new NotSupportedException( "Changing the mode while this mode is Installed is not supported." );
          }
          else
          {
            OnTextEditorInputModeChanged( textEditorInputMode, textEditorInputMode = value );
          }
        }
      }
    }

    /// <summary>
    /// A hook invoked before the old mode gets exchanged by the new mode.
    /// </summary>
    /// <param name="oldTextEditorInputMode">The input mode to be replaced.</param>
    /// <param name="newTextEditorInputMode">The input mode to replace the old one.</param>
    protected virtual void OnTextEditorInputModeChanged( TextEditorInputMode oldTextEditorInputMode, TextEditorInputMode newTextEditorInputMode )
    { }

    /// <summary>
    /// Creates the default <see cref="TextEditorInputMode"/> which does not start editing automatically.
    /// </summary>
    protected virtual TextEditorInputMode CreateTextEditorInputMode()
    {
      return new TextEditorInputMode { AutoStartEditing = false };
    }

    /// <summary>
    /// The priority of the <see cref="TextEditorInputMode"/>.
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public int TextEditorInputModePriority
    {
      get { return textEditorInputModePriority; }
      set { textEditorInputModePriority = value; }
    }
    #endregion

    #region Label editing

    private void EditLabelCommand_CanExecute( object sender, CanExecuteRoutedEventArgs e )
    {
      IModelItem item = GetSelectedItem( e.Parameter, StripeSelection );
      var editorInputMode = LookupExtensions.Get<GraphEditorInputMode>( InputModeContext );
      bool allowed = LabelEditingAllowed;
      if ( editorInputMode != null )
      {
        // Label editing requires permission both here and on an enclosing editor; either one can
        // veto it.
        allowed &= editorInputMode.LabelEditingAllowed;
      }
      // For stripes or labels of tables in the current graph, this mode decides and always marks
      // the command handled, even when the item is not editable.
      if ( allowed && BelongsToGraph( item ) )
      {
        e.CanExecute = IsLabelEditable( item );
        e.Handled = true;
        return;
      }
      // Otherwise the command is possible if at least one selected stripe is of a label-editable
      // type.
      e.CanExecute = allowed && StripeSelection != null && StripeSelection.Count > 0 && ContainsStripeTypes( LabelEditableItems, StripeSelection );
      bool handleIfAlone = LookupExtensions.Get<GraphEditorInputMode>( InputModeContext ) == null;
      e.Handled = handleIfAlone || e.CanExecute;
    }

    private void AddLabelCommand_CanExecute( object sender, CanExecuteRoutedEventArgs e )
    {
      bool handleIfAlone = LookupExtensions.Get<GraphEditorInputMode>( InputModeContext ) == null;
      var stripe = GetSelectedItem( e.Parameter, StripeSelection ) as IStripe;
      var editorInputMode = LookupExtensions.Get<GraphEditorInputMode>( InputModeContext );
      bool allowed = LabelAddingAllowed;
      if ( editorInputMode != null )
      {
        allowed &= editorInputMode.LabelAddingAllowed;
      }
      // If adding is not allowed or no single stripe is targeted, CanExecute and Handled stay
      // untouched, so an outer mode may still handle the command.
      if ( allowed && stripe != null )
      {
        e.CanExecute = IsLabelEditable( stripe );
        e.Handled = handleIfAlone || e.CanExecute;
      }
    }

    private static bool ContainsStripeTypes( StripeTypes types, IEnumerable<IStripe> stripes )
    {
      return ( GetStripeTypes( stripes ) & types ) != 0;
    }

    private static StripeTypes GetStripeTypes( IEnumerable<IStripe> stripes )
    {
      StripeTypes result = StripeTypes.None;
      foreach ( var stripe in stripes )
      {
        if ( stripe is TableRow )
        {
          result |= StripeTypes.Row;
        }
        if ( stripe is TableColumn )
        {
          result |= StripeTypes.Column;
        }
        // Stops early once both rows and columns have been seen, since the result cannot grow any
        // further.
        if ( result == StripeTypes.All )
        {
          return result;
        }
      }
      return result;
    }

    /// <summary>
    /// Returns the command parameter as item or, if there is no parameter, the single selected stripe.
    /// </summary>
    internal static IModelItem GetSelectedItem( object parameter, ISelectionModel<IStripe> selection )
    {
      // A non-null parameter that is not an IModelItem yields null rather than falling back to the
      // selection.
      if ( parameter != null )
      {
        return parameter as IModelItem;
      }
      // The selection is used only when exactly one stripe is selected; zero or several selected
      // stripes give null.
      if ( selection.Count == 1 )
      {
        return selection.FirstOrDefault();
      }
      return null;
    }

    private bool BelongsToGraph( IModelItem item )
    {
      if ( item is IStripe )
      {
        ITable table = ( (IStripe) item ).Table;
        if ( table == null )
        {
          return false;
        }
        return GraphExtensions.GetGraph( InputModeContext ).Contains( GetNodeFor( table ) );
      }
      if ( item is ILabel )
      {
        // A label belongs to the graph exactly when its owner does; labels of other owners end in
        // false.
        return BelongsToGraph( ( (ILabel) item ).Owner );
      }
      return false;
    }

    private void EditLabelCommand_Executed( object sender, ExecutedRoutedEventArgs e )
    {
      IModelItem item = GetSelectedItem( e.Parameter, StripeSelection );
      var editorInputMode = LookupExtensions.Get<GraphEditorInputMode>( InputModeContext );
      bool allowed = LabelEditingAllowed;
      if ( editorInputMode != null )
      {
        allowed &= editorInputMode.LabelEditingAllowed;
      }
      // Without a single target, all selected stripes' labels are edited; a permission check
      // failure then silently does nothing.
      if ( item == null )
      {
        if ( allowed )
        {
          labelEditor.StartEditing();
        }
        return;
      }
      if ( !allowed )
      {
        return;
      }
      ILabel label = null;
      ILabelOwner owner = null;
      if ( item is ILabel )
      {
        label = (ILabel) item;
      }
      if ( item is ILabelOwner )
      {
        owner = (ILabelOwner) item;
        // For owners with several labels, only the first label is edited.
        if ( owner.Labels.Count > 0 )
        {
          label = owner.Labels[0];
        }
      }
      if ( label == null && owner != null )
      {
        // An owner without labels gets a new label instead; if adding fails, control falls through
        // and, with no label, nothing happens.
        if ( labelEditor.AddLabel( owner ) != null )
        {
          Invalidate();
          e.Handled = true;
          return;
        }
      }
      if ( label != null && IsLabelEditable( label ) )
      {
        e.Handled = true;
        labelEditor.BeginEditing( label );
      }
    }

    private void AddLabelCommand_Executed( object sender, ExecutedRoutedEventArgs e )
    {
      var stripe = GetSelectedItem( e.Parameter, StripeSelection ) as IStripe;
      var editorInputMode = LookupExtensions.Get<GraphEditorInputMode>( InputModeContext );
      bool allowed = LabelAddingAllowed;
      if ( editorInputMode != null )
      {
        allowed &= editorInputMode.LabelAddingAllowed;
      }
      if ( stripe == null )
      {
        if ( allowed )
        {
          labelEditor.StartAdding();
        }
        return;
      }
      if ( allowed )
      {
        e.Handled = true;
        labelEditor.AddLabel( stripe );
      }
    }

    /// <summary>
    /// Gets or sets the specification of which stripe labels can be edited by this mode.
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public StripeTypes LabelEditableItems
    {
      get { return labelEditableItems; }
      set { labelEditableItems = value; }
    }

    /// <summary>
    /// Returns whether the specified item's label can be edited by this mode.
    /// </summary>
    protected virtual bool IsLabelEditable( IModelItem item )
    {
      StripeTypes types = LabelEditableItems;
      // A label is judged by the stripe type of its owner, so labels and stripes share the
      // LabelEditableItems setting.
      if ( item is ILabel )
      {
        item = ( (ILabel) item ).Owner;
      }
      return MatchesStripeTypes( types, item );
    }

    /// <summary>
    /// Invokes the <see cref="LabelAdded"/> event.
    /// </summary>
    /// <param name="args">The event args holding the new label.</param>
    protected virtual void OnLabelAdded( ItemEventArgs<ILabel> args )
    {
      if ( LabelAdded != null ) LabelAdded( this, args );
    }

    /// <summary>
    /// Event that is fired after a stripe label has been successfully added.
    /// </summary>
    public event EventHandler<ItemEventArgs<ILabel>> LabelAdded;

    /// <summary>
    /// Event that is fired after the text of a stripe label has been changed.
    /// </summary>
    public event EventHandler<ItemEventArgs<ILabel>> LabelSizeChanged;

    /// <summary>
    /// Invokes the <see cref="LabelSizeChanged"/> event.
    /// </summary>
    /// <param name="args">The event args holding the changed label.</param>
    protected virtual void OnLabelSizeChanged( [NotNull] ItemEventArgs<ILabel> args )
    {
      if ( LabelSizeChanged != null ) LabelSizeChanged( this, args );
    }

    /// <summary>
    /// Validates the new text of a label and applies it unless the validation has been handled.
    /// </summary>
    /// <param name="label">The label that is edited.</param>
    /// <param name="text">The text that should be validated.</param>
    protected virtual void ApplyLabelText( [NotNull] ILabel label, [NotNull] string text )
    {
      // A fresh mode context is created for each validation, so handlers see this mode as the
      // parent.
      var args = new TextEditingEventArgs( CreateModeContext(), label, text );
      OnValidateLabelText( args );
      // A handler that sets Cancel keeps the old text; otherwise the possibly changed
      // NewText is written.
      if ( !args.Cancel )
      {
        labelEditor.UpdateLabelText( label, args.NewText );
      }
    }

    /// <summary>
    /// Raises the <see cref="ValidateLabelText"/> event.
    /// </summary>
    /// <param name="args">Arguments for the event.</param>
    protected virtual void OnValidateLabelText( [NotNull] TextEditingEventArgs args )
    {
      if ( ValidateLabelText != null ) ValidateLabelText( this, args );
    }

    /// <summary>
    /// Event that is fired after the label editor has been deactivated, so
    /// the underlying data model can be updated or no longer valid values
    /// can be rejected.
    /// </summary>
    public event EventHandler<TextEditingEventArgs> ValidateLabelText;

    /// <summary>
    /// Gets or sets whether empty labels should be automatically removed.
    /// </summary>
    /// <remarks>
    /// <para>The default value of this property is <c>true</c>.</para>
    /// </remarks>
    [DefaultValue( true )]
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public bool AutoRemoveEmptyLabels
    {
      get { return autoRemoveEmptyLabels; }
      set { autoRemoveEmptyLabels = value; }
    }

    /// <summary>
    /// Gets or sets whether the labels of stripes can be edited.
    /// </summary>
    [DefaultValue( true )]
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public bool LabelEditingAllowed
    {
      get { return labelEditingAllowed; }
      set { labelEditingAllowed = value; }
    }

    /// <summary>
    /// Starts editing the provided <paramref name="label"/> if it is owned by a stripe.
    /// </summary>
    /// <param name="label">The label to be edited.</param>
    public virtual void RefreshLabelLayout( [NotNull] ILabel label )
    {
      if ( label.Owner is IStripe )
      {
        labelEditor.BeginEditing( label );
      }
    }

    /// <summary>
    /// Gets or sets whether new labels can be added to stripes.
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    [DefaultValue( true )]
    public bool LabelAddingAllowed
    {
      get { return labelAddingAllowed; }
      set { labelAddingAllowed = value; }
    }

    /// <summary>
    /// Adds a new label to the given <paramref name="stripe"/> and starts editing it.
    /// </summary>
    /// <param name="stripe">The owner of the label that should be added.</param>
    public virtual ResultHandle<ILabel> CreateStripeLabel( [NotNull] IStripe stripe )
    {
      return labelEditor.AddLabel( stripe );
    }
    #endregion

    #region ClickMode stuff

    /// <summary>
    /// Gets or sets the <see cref="ClickRecognizer"/> to be used for selecting stripes.
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public ClickRecognizer ClickMode
    {
      get
      {
        if ( clickMode == null )
        {
          OnClickModeChanged( null, clickMode = CreateClickMode() );
        }
        return clickMode;
      }
      set
      {
        if ( clickMode != value )
        {
          if ( Installed )
          {
            throw new NotSupportedException( "Changing the mode while this mode is Installed is not supported." );
          }
          else
          {
            OnClickModeChanged( clickMode, clickMode = value );
          }
        }
      }
    }

    /// <summary>
    /// A hook invoked before the old mode gets exchanged by the new mode.
    /// </summary>
    /// <param name="oldClickInputMode">The input mode to be replaced.</param>
    /// <param name="newClickInputMode">The input mode to replace the old one.</param>
    protected virtual void OnClickModeChanged( ClickRecognizer oldClickInputMode, ClickRecognizer newClickInputMode )
    {
      if ( oldClickInputMode != null )
      {
        oldClickInputMode.Clicked -= OnClicked;
        oldClickInputMode.DoubleClicked -= OnDoubleClicked;
      }
      if ( newClickInputMode != null )
      {
        newClickInputMode.Clicked += OnClicked;
        newClickInputMode.DoubleClicked += OnDoubleClicked;
      }
    }

    /// <summary>
    /// Creates the default <see cref="ClickRecognizer"/> returned by <see cref="ClickMode"/>.
    /// </summary>
    protected virtual ClickRecognizer CreateClickMode()
    {
      return new ClickRecognizer();
    }

    /// <summary>
    /// This event implementation is called when a click has been recognized.
    /// </summary>
    /// <remarks>
    /// <para>When clicking in some selectable stripe region it is selected. If it was already selected before, it is deselected.
    /// Unless multi selection is recognized, the previous selection is cleared.</para>
    /// <para>If clicked in empty space and this mode is not part of a <see cref="GraphEditorInputMode"/>,
    /// the stripe selection is cleared.</para></remarks>
    protected virtual void OnClicked( object sender, MouseInputEventArgs2 e )
    {
      if ( !e.Handled )
      {
        GraphEditorInputMode editorInputMode = LookupExtensions.Get<GraphEditorInputMode>( InputModeContext );
        bool handleIfAlone = editorInputMode == null;
        INode node;
        var hit = FindStripeAt( e.Location, ClickSelectableRegions, out node, IsSelectableHeader );
        if ( hit != null )
        {
          var stripe = hit.Stripe;
          var wasSelected = StripeSelection.IsSelected( stripe );
          // With synchronization the check covers graph items as well, so a plain click on a
          // header also deselects selected nodes and edges.
          if ( synchronizeWithGraphSelection ? mixedSelection.Count > 0 : StripeSelection.Count > 0 )
          {
            // When embedded, the editor's multi-selection gesture is used, so both selection kinds
            // react to the same modifier key.
            bool multiSelection = handleIfAlone
              ? MultiSelectionRecognizer.Filter( e.Context.CanvasControl, e.Context.CanvasControl != null ? e.Context.CanvasControl.LastMouse2DEvent : null )
              : editorInputMode.MultiSelectionRecognizer.Filter( e.Context.CanvasControl, e.Context.CanvasControl != null ? e.Context.CanvasControl.LastMouse2DEvent : null );
            if ( !multiSelection )
            {
              if ( synchronizeWithGraphSelection )
              {
                mixedSelection.Clear();
              }
              else
              {
                StripeSelection.Clear();
              }
            }
          }
          if ( synchronizeWithGraphSelection )
          {
            // The new state is the inverse of the state before any clearing, so a plain click on
            // the only selected stripe deselects it.
            mixedSelection.SetSelected( stripe, !wasSelected );
          }
          else
          {
            StripeSelection.SetSelected( stripe, !wasSelected );
          }
          e.Handled = true;
          return;
        }
        // Clicks in empty space clear the stripe selection only when this mode runs alone; inside
        // the editor that editor handles such clicks.
        if ( handleIfAlone )
        {
          ClearSelection();
          e.Handled = true;
        }
      }
    }

    /// <summary>
    /// Called when a double click has been recognized. Does nothing by default.
    /// </summary>
    protected virtual void OnDoubleClicked( object sender, MouseInputEventArgs2 e )
    { }

    /// <summary>
    /// The priority of the <see cref="ClickMode"/>.
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public int ClickInputModePriority
    {
      get { return clickInputModePriority; }
      set { clickInputModePriority = value; }
    }

    /// <summary>
    /// Gets or sets the recognizer that determines whether a click extends the current selection.
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    [NotNull]
    public IEventFilter MultiSelectionRecognizer
    {
      get { return multiSelectionRecognizer; }
      set { multiSelectionRecognizer = value; }
    }

    /// <summary>
    /// Gets or sets the stripe regions in which a click toggles the selection state.
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public StripeHitParts ClickSelectableRegions
    {
      get { return clickSelectableRegions; }
      set { clickSelectableRegions = value; }
    }
    #endregion

    #region Selection

    /// <summary>
    /// Clears the selection of this mode.
    /// </summary>
    public virtual void ClearSelection()
    {
      if ( stripeSelection != null )
      {
        stripeSelection.Clear();
      }
    }

    /// <summary>
    /// Selects all non-root <see cref="IStripe"/>s of all tables in the graph whose type is
    /// contained in <see cref="SelectableItems"/>.
    /// </summary>
    public virtual void SelectAll()
    {
      foreach ( INode node in GraphExtensions.GetGraph( InputModeContext ).Nodes )
      {
        ITable table = LookupExtensions.Get<ITable>( node );
        if ( table == null )
        {
          continue;
        }
        // Rows and columns are handled independently, so SelectableItems can enable one kind
        // alone.
        if ( ( SelectableItems & StripeTypes.Row ) == StripeTypes.Row )
        {
          foreach ( TableRow row in table.RootRow.Rows )
          {
            SelectWithChildren( row );
          }
        }
        if ( ( SelectableItems & StripeTypes.Column ) == StripeTypes.Column )
        {
          foreach ( TableColumn column in table.RootColumn.Columns )
          {
            SelectWithChildren( column );
          }
        }
      }
    }

    private void SelectWithChildren( TableRow row )
    {
      // Children are selected before their parent, and root stripes are skipped because only
      // stripes below the roots are user-selectable.
      foreach ( TableRow childRow in row.Rows )
      {
        SelectWithChildren( childRow );
      }
      if ( !StripeExtensions.IsRoot( row ) )
      {
        StripeSelection.SetSelected( row, true );
      }
    }

    private void SelectWithChildren( TableColumn column )
    {
      foreach ( TableColumn child in column.Columns )
      {
        SelectWithChildren( child );
      }
      if ( !StripeExtensions.IsRoot( column ) )
      {
        StripeSelection.SetSelected( column, true );
      }
    }

    /// <summary>
    /// Specifies which <see cref="StripeTypes">stripes</see> can be selected.
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public StripeTypes SelectableItems
    {
      get { return selectableItems; }
      set { selectableItems = value; }
    }

    /// <summary>
    /// Gets or sets the <see cref="StripeTypes">stripe types</see> for which clicks toggle the selection state.
    /// </summary>
    /// <remarks>
    /// Clicked stripes will only be selected if they are also included in <see cref="SelectableItems"/>.
    /// </remarks>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public StripeTypes ClickSelectableItems
    {
      get { return clickSelectableItems; }
      set { clickSelectableItems = value; }
    }

    private bool IsSelectableHeader( LabelStripeBinding hit )
    {
      if ( hit == null )
      {
        return false;
      }
      // A header click only selects stripes whose type is in both ClickSelectableItems and
      // SelectableItems.
      return MatchesStripeTypes( ClickSelectableItems & SelectableItems, hit.Stripe );
    }

    /// <summary>
    /// Gets or sets whether the stripe selection is combined with the graph selection while this mode is installed.
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    [DefaultValue( true )]
    public bool SynchronizeWithGraphSelection
    {
      get { return synchronizeWithGraphSelection; }
      set
      {
        if ( synchronizeWithGraphSelection != value )
        {
          // The mixed selection replaces the control's selection in Install and is restored in
          // Uninstall, so changing this flag in between would leave it inconsistent.
          if ( Installed )
          {
            throw new NotSupportedException( "Changing the synchronization mode while this mode is Installed is not supported." );
          }
          else
          {
            synchronizeWithGraphSelection = value;
          }
        }
      }
    }

    private MixedSelection CreateMixedSelection( ISelectionModel selection )
    {
      // The mixed model lets graph items and stripes be selected together, while the stripe model
      // alone keeps rows and columns from being mixed.
      return new MixedSelection( selection, StripeSelection ) { MixedSelectionAllowed = true };
    }

    /// <summary>
    /// Gets the model holding the currently selected stripes.
    /// </summary>
    public ITableSelection StripeSelection
    {
      get { return stripeSelection ?? ( stripeSelection = CreateStripeSelection() ); }
    }

    /// <summary>
    /// Creates the model being used for storing the stripe selection.
    /// </summary>
    protected virtual ITableSelection CreateStripeSelection()
    {
      // Within the stripe model alone, mixing rows and columns in one selection is not allowed.
      return new StripeSelectionModel { MixedSelectionAllowed = false };
    }

    private void CreateSelectionModelInstallers()
    {
      if ( Canvas != null )
      {
        // Selection visuals are only installed when a canvas exists; without one, the installer
        // stays null and Dispose is a no-op.
        selectionModelCanvasObjectInstaller = CreateGraphCanvasObjectInstaller( Canvas );
      }
    }

    private CollectionCanvasModel<IStripe> CreateGraphCanvasObjectInstaller( CanvasControl canvasControl )
    {
      var installer = new CollectionCanvasModel<IStripe>( canvasControl )
      {
          CollectionModel = StripeSelection.SelectedStripes
      };
      installer.AddInstaller( new StripeVisualInstaller( this ) );
      return installer;
    }

    private void DisposeSelectionModelInstallers()
    {
      if ( selectionModelCanvasObjectInstaller != null )
      {
        // Swapping in an empty collection model removes all selection visuals before the installer
        // is dropped.
        selectionModelCanvasObjectInstaller.CollectionModel = new DefaultCollectionModel<IStripe>();
        selectionModelCanvasObjectInstaller = null;
      }
    }
    #endregion

    #region Deletion

    /// <summary>
    /// Deletes all stripes selected in <see cref="StripeSelection"/> that can be deleted.
    /// </summary>
    /// <remarks>The deletion is performed as a single undoable edit. Columns and rows are deleted
    /// from the innermost to the outermost.</remarks>
    /// <seealso cref="CanDeleteItem" />
    public virtual void DeleteSelectedItems()
    {
      // Stripes are filtered and copied first because deleting changes the selection that is being
      // enumerated.
      List<IStripe> stripesToDelete = new List<IStripe>( StripeSelection.Where( CanDeleteItem ) );
      if ( stripesToDelete.Count > 0 )
      {
        var args = new InputContextEventArgs( CreateModeContext() );
        // The Deleting event comes before the undo edit starts, so the edit records only the
        // removals.
        RaiseDeletingSelection( args );
        ITransaction edit = BeginEdit( "DeleteSelection" );
        System.Collections.Generic.HashSet<ITable> dirtyTableSet = new System.Collections.Generic.HashSet<ITable>();
        foreach ( var stripe in stripesToDelete )
        {
          dirtyTableSet.Add( stripe.Table );
        }
        System.Collections.Generic.HashSet<IStripe> stripesSet = new System.Collections.Generic.HashSet<IStripe>( stripesToDelete );
        foreach ( var table in dirtyTableSet )
        {
          // Reversing the depth-first order deletes children before their parents, so no stripe is
          // removed after its parent is already gone.
          foreach ( var column in StripeExtensions.GetAllColumns( table.RootColumn ).Where( stripesSet.Contains ).Reverse() )
          {
            StripeSelection.SetSelected( column, false );
            DeleteItem( column );
          }
          foreach ( var row in StripeExtensions.GetAllRows( table.RootRow ).Where( stripesSet.Contains ).Reverse() )
          {
            StripeSelection.SetSelected( row, false );
            DeleteItem( row );
          }
        }
        // The edit may be null when no UndoEngine is available; the deletion still happens, just
        // without an undo unit.
        Invalidate();
        if ( edit != null )
        {
          edit.End();
        }
        OnDeletedSelection( args );
      }
    }

    private ITransaction BeginEdit( string name )
    {
      UndoEngine engine = GetUndoEngine();
      ITransaction edit = null;
      if ( engine != null )
      {
        edit = engine.BeginCompoundEdit( name, name );
      }
      return edit;
    }

    private UndoEngine GetUndoEngine()
    {
      return LookupExtensions.Get<UndoEngine>( InputModeContext );
    }

    /// <summary>
    /// Raises the <see cref="DeletingSelection"/> event just before the actual deletion is performed.
    /// </summary>
    /// <param name="args">Arguments for the event.</param>
    protected virtual void RaiseDeletingSelection( [NotNull] InputContextEventArgs args )
    {
      if ( DeletingSelection != null ) DeletingSelection( this, args );
    }

    /// <summary>
    /// Invokes the <see cref="DeletedItem"/> event.
    /// </summary>
    /// <param name="args">The event args holding the deleted item.</param>
    protected void OnDeletedItem( [NotNull] ItemEventArgs<IModelItem> args )
    {
      if ( DeletedItem != null ) DeletedItem( this, args );
    }

    private void RaiseDeletedItem( IModelItem item )
    {
      OnDeletedItem( new ItemEventArgs<IModelItem>( item ) );
    }

    /// <summary>
    /// Raises the <see cref="DeletedSelection"/> event just after the actual deletion has been performed.
    /// </summary>
    /// <param name="args">Arguments for the event.</param>
    protected virtual void OnDeletedSelection( [NotNull] InputContextEventArgs args )
    {
      if ( DeletedSelection != null ) DeletedSelection( this, args );
    }

    /// <summary>
    /// Event being fired just before the actual deletion is performed.
    /// </summary>
    /// <seealso cref="DeletedSelection" />
    public event EventHandler<InputContextEventArgs> DeletingSelection;

    /// <summary>
    /// Event being fired after each individual item has been deleted.
    /// </summary>
    public event SelectionChangedHandler<IModelItem> DeletedItem;

    /// <summary>
    /// Event being fired just after the actual deletion has been performed.
    /// </summary>
    /// <seealso cref="DeletingSelection" />
    public event EventHandler<InputContextEventArgs> DeletedSelection;

    /// <summary>
    /// Deletes a single stripe if it can be deleted.
    /// </summary>
    /// <seealso cref="CanDeleteItem" />
    public virtual void DeleteItem( IStripe item )
    {
      if ( !CanDeleteItem( item ) )
      {
        return;
      }
      ITable table = item.Table;
      // Deselected before removal, so the selection never holds a stripe that is no longer in its
      // table.
      StripeSelection.SetSelected( item, false );
      TableExtensions.RemoveStripe( table, item );
      OnDeletedItem( new ItemEventArgs<IModelItem>( item ) );
      GraphExtensions.InvalidateContext( InputModeContext );
    }

    /// <summary>
    /// Specifies <see cref="StripeTypes"/> whose elements can be deleted by the mode.
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true )]
    public StripeTypes DeletableItems
    {
      get { return deletableItems; }
      set { deletableItems = value; }
    }

    /// <summary>
    /// Returns whether the provided <see cref="IStripe">item</see> can be deleted.
    /// </summary>
    /// <remarks>The last leaf stripe below a root stripe cannot be deleted. Otherwise the type
    /// of the item must be contained in <see cref="DeletableItems"/>.</remarks>
    protected virtual bool CanDeleteItem( IStripe item )
    {
      IStripe parent = StripeExtensions.GetParent( item );
      // Deleting the only leaf under a root would leave the table without rows or columns of that
      // kind, so it is refused regardless of DeletableItems.
      if ( StripeExtensions.IsRootStripe( parent )
           && StripeExtensions.GetChildren( parent ).Count() == 1
           && !StripeExtensions.GetChildren( item ).Any() )
      {
        return false;
      }
      return MatchesStripeTypes( DeletableItems, item );
    }

    internal static bool MatchesStripeTypes( StripeTypes type, IModelItem item )
    {
      // A null item matches only the type None, so checks against any real type set fail for null.
      if ( item == null ) { return type == StripeTypes.None; }
      return ( TableExtensions.GetStripeType( item ) & type ) != 0;
    }

    private void OnEditorDeletingSelection( object source, InputContextEventArgs args )
    {
      // When embedded, deleting the editor's selection also deletes selected stripes, so one
      // Delete key removes both.
      DeleteSelectedItems();
    }
    #endregion

    #region Hit testing

    [CanBeNull]
    private LabelStripeBinding FindStripeAt( PointD location, StripeHitParts subregions, out INode node, Predicate<LabelStripeBinding> predicate )
    {
      if ( Canvas == null )
      {
        node = null;
        return null;
      }
      INode tableNode = FindNodeAt( Canvas, InputModeContext, location );
      if ( tableNode == null )
      {
        node = null;
        return null;
      }
      ICanvasContext hitContext = InputModeContext.CanvasControl != null ? InputModeContext.CanvasControl.Context : HitTestContext.Default;
      // Here the hit tester comes from the node style's renderer, whereas the other hit tests ask
      // the node itself.
      TableHitTester hitTester = LookupExtensions.Get<TableHitTester>( (ILookupSource) tableNode.Style.Renderer );
      node = tableNode;
      if ( hitTester == null )
      {
        node = null;
        return null;
      }
      return hitTester.EnumerateHits( hitContext, location, tableNode )
          .FirstOrDefault( hit => ( subregions & hit.Subregion ) == hit.Subregion && ( predicate == null || predicate( hit ) ) );
    }

    [CanBeNull]
    private INode GetNodeFor( ITable table )
    {
      // A linear scan over all graph nodes; it gives null for tables not shown by any node in the
      // graph.
      return GraphExtensions.GetGraph( InputModeContext ).Nodes.FirstOrDefault( node => LookupExtensions.Get<ITable>( node ) == table );
    }

    /// <summary>
    /// Hit tests for certain <see cref="IStripe"/> types using the default hit testing algorithm.
    /// </summary>
    [CanBeNull]
    public virtual LabelStripeBinding HitTest( PointD location, StripeTypes stripeTypes, StripeHitParts subregions )
    {
      return HitTest( location, stripeTypes, subregions, null );
    }

    /// <summary>
    /// Enumerates all stripes of the given types and subregions that are hit at the given location.
    /// </summary>
    [NotNull]
    public virtual IEnumerable<LabelStripeBinding> GetStripesAt( PointD location, StripeTypes stripeTypes, StripeHitParts subregions )
    {
      return GetStripesAt( location, stripeTypes, subregions, null );
    }

    /// <summary>
    /// Hit tests for certain <see cref="IStripe"/> types using a user defined predicate for further narrowing the result.
    /// </summary>
    [CanBeNull]
    public virtual LabelStripeBinding HitTest( PointD location, StripeTypes stripeTypes, StripeHitParts subregions, [CanBeNull] Predicate<LabelStripeBinding> predicate )
    {
      INode node = FindNodeAt( Canvas, InputModeContext, location );
      if ( node != null )
      {
        TableHitTester hitTester = LookupExtensions.Get<TableHitTester>( node );
        if ( hitTester != null )
        {
          return hitTester.EnumerateHits( Canvas.Context, location, node )
              .FirstOrDefault( hit => TableExtensions.IsCompatible( hit.Stripe, stripeTypes )
                                      && TableExtensions.IsCompatible( hit.Subregion, subregions )
                                      && ( predicate == null || predicate( hit ) ) );
        }
      }
      return null;
    }

    /// <summary>
    /// Enumerates all stripes of the given types and subregions that are hit at the given location
    /// and satisfy the provided predicate.
    /// </summary>
    [NotNull]
    public virtual IEnumerable<LabelStripeBinding> GetStripesAt( PointD location, StripeTypes stripeTypes, StripeHitParts subregions, [CanBeNull] Predicate<LabelStripeBinding> predicate )
    {
      return TableExtensions.GetStripesAt( location, stripeTypes, subregions, Canvas, predicate );
    }

    internal static ICanvasObjectGroup GetInputModeGroup( IInputModeContext context )
    {
      CanvasControl canvasControl = context.CanvasControl;
      // A GraphControl provides its input-mode group directly; other canvases use the last group
      // owned by the parent input mode.
      if ( !( canvasControl is GraphControl ) )
      {
        return CanvasObjectGroupProviders.ForLastGroup<IInputMode>().GetCanvasObjectGroup( canvasControl, context.ParentInputMode );
      }
      return ( (GraphControl) canvasControl ).InputModeGroup;
    }

    /// <summary>
    /// Returns the topmost node at the provided <paramref name="location"/> that represents a table.
    /// </summary>
    [CanBeNull]
    internal static INode FindNodeAt( CanvasControl canvasControl, IInputModeContext context, PointD location )
    {
      if ( context != null )
      {
        var hitEnumerator = LookupExtensions.Get<IHitEnumerator<INode>>( context );
        if ( hitEnumerator != null )
        {
          // Only the topmost hit is considered: if it has no table, null is returned even if a
          // table node lies beneath it.
          IEnumerator<INode> hits = IInputModeOwner.EnumerateHits<INode>( hitEnumerator, location, context ).GetEnumerator();
          if ( !hits.MoveNext() )
          {
            return null;
          }
          return LookupExtensions.Get<ITable>( hits.Current ) != null ? hits.Current : null;
        }
      }
      if ( canvasControl == null )
      {
        return null;
      }
      // Without a hit enumerator in the context, the topmost node canvas object is used instead,
      // again accepted only if it has a table.
      IEnumerator<ICanvasObject> canvasObjects = canvasControl.EnumerateHits( location, canvasControl.Root, IsNodeCanvasObject, IInputModeOwner.WrapContext( context.ParentInputMode, context ) );
      if ( !canvasObjects.MoveNext() )
      {
        return null;
      }
      INode node = canvasObjects.Current.UserObject as INode;
      if ( node == null )
      {
        return null;
      }
      return LookupExtensions.Get<ITable>( node ) != null ? node : null;
    }

    private static bool IsMovableHeader( LabelStripeBinding hit )
    {
      return ( hit.Subregion & StripeHitParts.Header ) != 0 && LookupExtensions.Get<IPositionHandle>( hit.Stripe ) != null;
    }

    private static bool IsNodeCanvasObject( ICanvasObject canvasObject )
    {
      return canvasObject.UserObject is INode;
    }
    #endregion

    #region Stripe creation

    /// <summary>
    /// Adds a new child stripe with the default size to <paramref name="owner"/> at the given index.
    /// </summary>
    public virtual IStripe AddStripe( IStripe owner, int index )
    {
      ITable table = owner.Table;
      // The default size is taken from the column or row defaults depending on the kind of owner.
      double size = owner is TableColumn ? table.ColumnDefaults.Size : table.RowDefaults.Size;
      return AddStripe( owner, index, size );
    }

    /// <summary>
    /// Adds a new child stripe with the given size to <paramref name="owner"/> at the given index.
    /// </summary>
    public virtual IStripe AddStripe( IStripe owner, int index, double size )
    {
      ITable table = owner.Table;
      INode tableNode = GetNodeFor( table );
      IStripe stripe = StripeReparentMode2.AddStripe( table, owner, index, size, tableNode, InputModeContext );
      // Canvas is assumed non-null here; this method is meant for an installed mode with a canvas.
      Canvas.Invalidate();
      return stripe;
    }
    #endregion

    #region Installation

    /// <inheritdoc/>
    protected override void Initialize()
    {
      base.Initialize();
      // Each child mode is added with its own priority; the getters create defaults, so a null
      // check only matters for subclass factories returning null.
      StripeResizeInputMode resizeMode = ResizeInputMode;
      if ( resizeMode != null )
      {
        Add2( resizeMode, ResizeStripeInputModePriority );
      }
      MoveInputMode reparentMode = ReparentInputMode;
      if ( reparentMode != null )
      {
        Add2( reparentMode, ReparentStripeInputModePriority );
      }
      ClickRecognizer clickRecognizer = ClickMode;
      if ( clickRecognizer != null )
      {
        Add2( clickRecognizer, ClickInputModePriority );
      }
      CommandInputMode commandMode = KeyboardMode;
      if ( commandMode != null )
      {
        Add2( commandMode, KeyboardModePriority );
      }
      TextEditorInputMode textEditor = TextEditorInputMode;
      if ( textEditor != null )
      {
        Add2( textEditor, TextEditorInputModePriority );
      }
      StripeDragInputMode dropMode = StripeDropMode;
      if ( dropMode != null )
      {
        Add2( dropMode, StripeDropInputModePriority );
      }
    }

    /// <inheritdoc/>
    /// <remarks>If this mode is part of a <see cref="GraphEditorInputMode"/>, the keyboard, click and text editing
    /// of that mode are used instead of the own ones. If <see cref="SynchronizeWithGraphSelection"/> is set,
    /// the stripe selection is combined with the graph selection.</remarks>
    public override void Install( IInputModeContext context )
    {
      var editorInputMode = LookupExtensions.Get<GraphEditorInputMode>( context );
      if ( editorInputMode != null )
      {
        // Command handlers and click events move to the editor's modes, and this mode's own modes
        // are disabled so input is not handled twice; their enabled state is stored for Uninstall.
        OnKeyboardModeChanged( KeyboardMode, editorInputMode.KeyboardMode );
        keyboardModeEnabled = KeyboardMode.Enabled;
        KeyboardMode.Enabled = false;

        OnClickModeChanged( ClickMode, editorInputMode.ClickMode );
        clickModeEnabled = ClickMode.Enabled;
        ClickMode.Enabled = false;

        OnTextEditorInputModeChanged( TextEditorInputMode, editorInputMode.TextEditorInputMode );
        textEditorInputModeEnabled = TextEditorInputMode.Enabled;
        TextEditorInputMode.Enabled = false;

        editorInputMode.DeletingSelection += OnEditorDeletingSelection;
      }

      // Child modes are rewired before base.Install, so the base installation already works with
      // the editor's modes.
      base.Install( context );
      CreateSelectionModelInstallers();

      var model = StripeSelection as StripeSelectionModel;
      if ( model != null )
      {
        // The selection model needs the graph while installed and is detached from it again in
        // Uninstall.
        model.Graph = GraphExtensions.GetGraph( context );
      }
      if ( SynchronizeWithGraphSelection )
      {
        ISelectionModel selection = GraphExtensions.GetSelection( context );
        var control = context.CanvasControl as GraphControl;
        if ( selection != null && control != null )
        {
          graphSelection = selection;
          mixedSelection = CreateMixedSelection( selection );
          // The control's selection is replaced so the editor and the selection visuals see graph
          // items and stripes together; the original is kept in graphSelection for restoring.
          control.Selection = mixedSelection;
        }
      }
    }

    /// <summary>
    /// Uninstalls this mode and restores the graph selection and the modes of an enclosing
    /// <see cref="GraphEditorInputMode"/>.
    /// </summary>
    /// <seealso cref="SynchronizeWithGraphSelection"/>
    public override void Uninstall( IInputModeContext context )
    {
      // Teardown reverses Install: selection visuals and the mixed selection go first, then the
      // control gets back its original selection.
      DisposeSelectionModelInstallers();
      if ( mixedSelection != null )
      {
        mixedSelection.Dispose();
      }
      mixedSelection = null;
      if ( graphSelection != null )
      {
        var control = context.CanvasControl as GraphControl;
        if ( control != null )
        {
          control.Selection = graphSelection;
        }
      }
      graphSelection = null;
      var model = StripeSelection as StripeSelectionModel;
      if ( model != null )
      {
        model.Graph = null;
      }

      base.Uninstall( context );

      var editorInputMode = LookupExtensions.Get<GraphEditorInputMode>( context );
      if ( editorInputMode != null )
      {
        // Handlers are moved back and the own modes regain the enabled state recorded in Install.
        OnKeyboardModeChanged( editorInputMode.KeyboardMode, KeyboardMode );
        KeyboardMode.Enabled = keyboardModeEnabled;

        OnClickModeChanged( editorInputMode.ClickMode, ClickMode );
        ClickMode.Enabled = clickModeEnabled;

        OnTextEditorInputModeChanged( editorInputMode.TextEditorInputMode, TextEditorInputMode );
        TextEditorInputMode.Enabled = textEditorInputModeEnabled;
        editorInputMode.DeletingSelection -= OnEditorDeletingSelection;
      }
    }
    #endregion

    internal class StripeLabelEditor : LabelEditorBase
    {
      private readonly StripeSelectionInputMode mode;

      public StripeLabelEditor( StripeSelectionInputMode owner )
      {
        mode = owner;
        EditablePredicate = owner.IsLabelEditable;
      }

      /// <summary>
      /// Returns a label whose layout can be computed: labels whose parameter does not support them directly
      /// are wrapped and placed relative to a stand-in node with the stripe's bounds.
      /// </summary>
      private ILabel GetEditingLabel( ILabel label, ILabelOwner owner )
      {
        if ( label.LabelModelParameter.Supports( label ) )
        {
          return label;
        }
        var stripe = owner as IStripe;
        if ( stripe == null )
        {
          return label;
        }
        ITable table = stripe.Table;
        INode tableNode = mode.GetNodeFor( table );
        var standIn = new DefaultNode();
        standIn.SetLookup( Lookups.Single( stripe, typeof( IStripe ) ) );
        // The bounds are relative to the table node, so the resulting geometry is relative too and
        // GetLayout moves it back by the node position.
        RectD bounds = StripeExtensions.GetRelativeBounds( stripe, tableNode );
        standIn.Layout = bounds;
        standIn.Tag = stripe.Tag;
        standIn.Style = stripe.Style;
        return new LabelProxy( standIn, label );
      }

      protected override IOrientedAnchor GetLayout( ILabel label )
      {
        ILabel editingLabel = GetEditingLabel( label, label.Owner );
        var stripe = editingLabel.Owner as IStripe;
        if ( stripe != null )
        {
          INode tableNode = mode.GetNodeFor( stripe.Table );
          if ( tableNode != null )
          {
            IOrientedAnchor layout = base.GetLayout( editingLabel );
            // Shifts the anchor by the table node's position; for example, an anchor at (10, 5) in
            // a node at (100, 200) becomes (110, 205), with size and up vector unchanged.
            return new OrientedRectangle2( layout.AnchorX + tableNode.Layout.X, layout.AnchorY + tableNode.Layout.Y, layout.Width, layout.Height, layout.UpX, layout.UpY );
          }
        }
        return base.GetLayout( editingLabel );
      }

      protected override TextEditorInputMode GetTextEditorMode()
      {
        var geim = LookupExtensions.Get<GraphEditorInputMode>( GetInputModeContext() );
        // When embedded, the editor's text editor is used, matching Install, which disables this
        // mode's own one.
        return geim == null
                ? mode.TextEditorInputMode
                : geim.TextEditorInputMode;
      }

      protected override void SetLabelTextValue( ILabel label, string text )
      {
        mode.ApplyLabelText( label, text );
      }

      protected override void RaiseValidateLabelText( TextEditingEventArgs args )
      {
        mode.OnValidateLabelText( args );
      }

      protected override IInputModeContext GetInputModeContext()
      {
        return mode.InputModeContext;
      }

      protected override void GetLabelDefaults( ILabelOwner owner, out ILabelModelParameter parameter, out ILabelStyle style, out SizeD? preferredSize )
      {
        style = GetLabelStyle( owner );
        parameter = GetLabelModel( owner );
        preferredSize = null;
      }

      protected override ILabelModelParameter GetLabelModel( ILabelOwner owner )
      {
        // Owners are assumed to be stripes; GetEditableItems only supplies stripes.
        var stripe = (IStripe) owner;
        return TableExtensions.GetDefaultLabelModelParameter( stripe.Table, stripe );
      }

      protected override ILabelStyle GetLabelStyle( ILabelOwner owner )
      {
        var stripe = (IStripe) owner;
        return TableExtensions.GetDefaultLabelStyle( stripe.Table, stripe );
      }

      protected override IInputModeContext CreateModeContext()
      {
        return mode.CreateModeContext();
      }

      protected override ILabel AddLabelInternal( ILabelOwner owner, string text, SizeD? preferredSize, ILabelModelParameter parameter, ILabelStyle style )
      {
        ILabel label = null;
        bool autoRemove = mode.AutoRemoveEmptyLabels;
        var geim = LookupExtensions.Get<GraphEditorInputMode>( mode.InputModeContext );
        if ( geim != null )
        {
          autoRemove &= geim.AutoRemoveEmptyLabels;
        }
        var stripe = owner as IStripe;
        // With auto-removal on, empty text creates no label and null is returned; auto-removal
        // needs to be on both here and in an enclosing editor.
        if ( stripe != null && ( text.Length > 0 || !autoRemove ) )
        {
          label = preferredSize.HasValue
              ? TableExtensions.AddLabel( stripe.Table, stripe, parameter, style, text, preferredSize.Value )
              : TableExtensions.AddLabel( stripe.Table, stripe, parameter, style, text );
        }
        return label;
      }

      public override void UpdateLabelText( ILabel label, string text )
      {
        if ( label == null )
        {
          return;
        }
        var stripe = label.Owner as IStripe;
        bool autoRemove = mode.AutoRemoveEmptyLabels;
        var geim = LookupExtensions.Get<GraphEditorInputMode>( mode.InputModeContext );
        if ( geim != null )
        {
          autoRemove &= geim.AutoRemoveEmptyLabels;
        }
        // An unchanged text does nothing, so no size update or event follows.
        if ( stripe == null || label.Text == text )
        {
          return;
        }
        ITable table = stripe.Table;
        // Empty text removes the label when auto-removal is on, and the deletion is reported as a
        // deleted item instead of a size change.
        if ( text.Length < 1 && autoRemove )
        {
          table.Remove( label );
          mode.RaiseDeletedItem( label );
          return;
        }
        table.SetLabelText( label, text );
        ILabelDefaults defaults = stripe is TableColumn ? table.ColumnDefaults.Labels : table.RowDefaults.Labels;
        // The preferred size is updated only when the defaults ask for it and the size actually
        // changed, to avoid needless edits.
        if ( defaults.AutoAdjustPreferredSize )
        {
          ILabel editingLabel = GetEditingLabel( label, label.Owner );
          SizeD size = GetPreferredSize( editingLabel );
          if ( size != label.PreferredSize )
          {
            table.SetLabelPreferredSize( label, size );
          }
        }
        RaiseLabelChanged( new ItemEventArgs<ILabel>( label ) );
        mode.Invalidate();
      }

      public static SizeD GetPreferredSize( ILabel label )
      {
        var style = label.Style;
        return style.Renderer.GetPreferredSize( label, style );
      }

      protected override void RaiseLabelAdded( ItemEventArgs<ILabel> args )
      {
        mode.OnLabelAdded( args );
      }

      protected override void RaiseLabelChanged( ItemEventArgs<ILabel> args )
      {
        mode.OnLabelSizeChanged( args );
      }

      protected override bool CanEditLabel()
      {
        return mode.LabelEditableItems != StripeTypes.None;
      }

      protected override IEnumerable<IModelItem> GetSelectedItems()
      {
        return mode.StripeSelection;
      }

      /// <summary>
      /// An <see cref="ILabel"/> that delegates to another label but reports a different owner.
      /// </summary>
      private class LabelProxy : ILabel
      {
        private readonly ILabelOwner owner;
        private readonly ILabel label;
        /// <summary>
        /// A zero-size rectangle with up vector (0, -1) is returned until the label model can
        /// compute a geometry for this proxy.
        /// </summary>
        private readonly OrientedRectangle2 layout = new OrientedRectangle2( 0, 0, 0, 0, 0, -1 );

        public LabelProxy( ILabelOwner owner, ILabel label )
        {
          this.owner = owner;
          this.label = label;
        }

        public object Lookup( Type type )
        {
          return label.Lookup( type );
        }

        public object Tag
        {
          get { return label.Tag; }
          set { label.Tag = value; }
        }

        public IOrientedAnchor Layout
        {
          get
          {
            if ( LabelModelParameter != null && LabelModelParameter.Supports( this ) )
            {
              layout.Set( LabelModelParameter.Model.GetGeometry( LabelModelParameter, this ) );
            }
            return layout;
          }
        }

        public ILabelStyle Style
        {
          get { return label.Style; }
        }

        public SizeD PreferredSize
        {
          get { return label.PreferredSize; }
        }

        public ILabelOwner Owner
        {
          get { return owner; }
        }

        public string Text
        {
          get { return label.Text; }
        }

        public ILabelModelParameter LabelModelParameter
        {
          get { return label.LabelModelParameter; }
        }
      }
    }

    private class StripeVisualInstaller : ICanvasObjectInstaller<IStripe>
    {
      private readonly StripeSelectionInputMode mode;

      public StripeVisualInstaller( StripeSelectionInputMode mode )
      {
        this.mode = mode;
      }

      public void Install( ICanvasInstallContext context, IStripe item )
      {
        // Stripes of tables not shown by a node in the graph get no selection visual.
        INode tableNode = mode.GetNodeFor( item.Table );
        if ( tableNode != null )
        {
          ITableVisualProvider provider = LookupExtensions.Get<ITableVisualProvider>( item );
          IVisualCreator selectionCreator = provider.GetVisualCreator( mode.InputModeContext, tableNode, VisualRole.Selection );
          ICanvasObjectGroup group = GetInputModeGroup( mode.InputModeContext );
          context.RegisterCanvasObject( context.Canvas.Add( item, new StripeVisualDescriptor( selectionCreator ), group ) );
        }
      }

      private class StripeVisualDescriptor : ICanvasObjectDescriptor
      {
        private readonly IVisualCreator visualCreator;

        public StripeVisualDescriptor( IVisualCreator visualCreator )
        {
          this.visualCreator = visualCreator;
        }

        public IVisualCreator GetVisualCreator( object forUserObject )
        {
          return visualCreator;
        }

        public bool Accepts( ICanvasObject canvasObject, ICanvasContext context )
        {
          return true;
        }

        public IBoundsProvider GetBoundsProvider( object forUserObject )
        {
          // Unbounded and always visible, so the selection visual is never skipped by culling; it
          // is never hit, so it does not interfere with clicks.
          return RectBounds.Unbound;
        }

        public IVisibilityTest GetVisibilityTest( object forUserObject )
        {
          return VisibilityTests.Always;
        }

        public IHitTestable GetHitTestable( object forUserObject )
        {
          return HitTests.Never;
        }
      }
    }
  }
}
