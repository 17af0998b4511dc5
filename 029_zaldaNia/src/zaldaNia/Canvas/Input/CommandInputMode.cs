using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// Input mode that manages input bindings and command bindings and installs them in the canvas of its input mode context.
  /// </summary>
  public class CommandInputMode : InputModeBase {
    /// <seealso cref="AddHandler(IEventFilter,System.EventHandler)">
    /// </seealso>
    private readonly IDictionary<IEventFilter, IList<EventHandler>>
        recognizerHandlers = new Dictionary<IEventFilter, IList<EventHandler>>();
    /// <summary>
    /// Maps each gesture to the wrapper commands registered for it, kept in registration order.
    /// Install binds each entry to the canvas, with Enabled as its starting state.
    /// </summary>
    private readonly
        IDictionary<InputGesture, IList<GestureCommand>>
        gestureCommands = new Dictionary<InputGesture, IList<GestureCommand>>();
    /// <summary>
    /// The input bindings that have been installed in the canvas.
    /// </summary>
    private readonly IList<InputBinding> installedInputBindings = new List<InputBinding>();

    /// <summary>
    /// The command bindings that have been installed in the canvas.
    /// </summary>
    private readonly IList<CommandBinding> installedCommandBindings = new List<CommandBinding>();
    /// <summary>
    /// All current command bindings that connect this input mode with the canvas.
    /// </summary>
    private readonly IList<CommandEntry> commandEntries = new List<CommandEntry>();
    #region Overrides InputMode
    /// <summary>
    /// Installs this mode by adding the specified input bindings and command bindings to the canvas.
    /// </summary>
    /// <param name="ctx">The input mode context to use.</param>
    public override void Install(IInputModeContext ctx)
    {
      // The base install runs first, so the Canvas property the later steps rely on is available.
      base.Install(ctx);

      //Add handlers for compound key events that dispatch them to the handlers registered for recognizers
      Canvas.CompoundKeyPressed += OnCompoundKeyPressed;
      Canvas.CompoundKeyTyped += OnCompoundKeyTyped;
      Canvas.CompoundKeyReleased += OnCompoundKeyReleased;
      

      //Add an input binding for every command that has been registered for a gesture.
      foreach (KeyValuePair<InputGesture, IList<GestureCommand>> kvp in gestureCommands)
      {
        var keyGesture = kvp.Key;
        foreach (var command in kvp.Value)
        {
          // The enabled state is refreshed on install. Wrappers made while the mode had a
          // different Enabled value would otherwise report a stale CanExecute.
          command.SetEnabled(Enabled);
          // Binding the GestureCommand wrapper instead of the raw command lets OnDisabled switch
          // the gesture off. An InputBinding keeps no state of its own.
          var binding = new InputBinding(command, keyGesture);
          InsertInputBinding(binding);
          // Every inserted binding is recorded here, because uninstall removes exactly these
          // instances from the canvas.
          installedInputBindings.Add(binding);
        }
      }

      foreach (CommandEntry entry in commandEntries)
      {
        InsertCommandBinding(entry.commandBinding);
        installedCommandBindings.Add(entry.commandBinding);

        // For a RoutedCommand, its own InputGestures get input bindings too. They are tracked in
        // the same list, so they are removed together with the gesture bindings.
        if (entry.commandBinding.Command is RoutedCommand)
          foreach (InputGesture inputGesture in ((RoutedCommand)entry.commandBinding.Command).InputGestures)
          {
            var binding = new InputBinding(entry.commandBinding.Command, inputGesture);
            InsertInputBinding(binding);
            this.installedInputBindings.Add(binding);
          }
      }
    }

    /// <summary>
    /// Uninstalls this mode by removing the input bindings and command bindings from the canvas.
    /// </summary>
    /// <param name="context">The input mode context used for installation.</param>
    public override void Uninstall(IInputModeContext context)
    {
      // Command bindings and input bindings are removed by instance and the lists are cleared.
      // Install followed by uninstall therefore leaves the canvas collections as they were before.
      foreach (CommandBinding commandBinding in installedCommandBindings)
        Canvas.CommandBindings.Remove(commandBinding);
      installedCommandBindings.Clear();

      foreach (InputBinding inputBinding in installedInputBindings)
        Canvas.InputBindings.Remove(inputBinding);
      installedInputBindings.Clear();

      // The key handlers are detached so a removed mode no longer dispatches recognizer handlers.
      // Reinstall depends on this to avoid attaching them twice.
      Canvas.CompoundKeyPressed -= OnCompoundKeyPressed;
      Canvas.CompoundKeyTyped -= OnCompoundKeyTyped;
      Canvas.CompoundKeyReleased -= OnCompoundKeyReleased;
      
      // The base uninstall runs last, because the removals above still need Canvas.
      base.Uninstall(context);
    }
    #endregion

    #region EventHandler management

    /// <summary>
    /// Registers the <paramref name="handler"/> as a handler for the specified <paramref name="recognizer"/>.
    /// </summary>
    /// <param name="recognizer">The recognizer for which to specify the handler.</param>
    /// <param name="handler">The handler that is invoked when the given recognizer matches a pressed key or compound event.</param>
    public virtual void AddHandler([NotNull] IEventFilter recognizer, [NotNull] EventHandler handler)
    {
      IList<EventHandler> handlers;
      // A recognizer gets its handler list on first use. The same handler added twice sits in the
      // list twice and runs twice per match.
      if (!recognizerHandlers.TryGetValue(recognizer, out handlers))
      {
        handlers = new List<EventHandler>();
        recognizerHandlers.Add(recognizer, handlers);
      }
      // Unlike RemoveHandler, no reinstall is needed: DispatchKeyEvent reads the dictionary live
      // on every key event.
      handlers.Add(handler);
    }

    /// <summary>
    /// Unregisters the given <paramref name="handler"/>.
    /// </summary>
    /// <remarks>If the handler is the only handler for its recognizer, the whole recognizer gets removed.</remarks>
    /// <param name="recognizer">The recognizer for which to remove the handler.</param>
    /// <param name="handler">The handler to remove.</param>
    public virtual void RemoveHandler([NotNull] IEventFilter recognizer, [NotNull] EventHandler handler)
    {
      IList<EventHandler> handlers;
      if (recognizerHandlers.TryGetValue(recognizer, out handlers))
      {
        // Only the first matching occurrence is removed. The recognizer entry itself is dropped
        // once its list is empty.
        handlers.Remove(handler);
        if (handlers.Count == 0)
        {
          recognizerHandlers.Remove(recognizer);
        }
      }
      // Reinstall runs even when nothing was found. When installed, this removes and re-adds all
      // canvas bindings.
      Reinstall();
    }

    /// <summary>
    /// Registers the <paramref name="handler"/> as a handler for the specified <see cref="T:System.Windows.Input.InputGesture"/>.
    /// </summary>
    /// <param name="inputGesture">The gesture for which to specify the handler.</param>
    /// <param name="handler">The handler that is invoked when the given gesture matches a pressed key or compound event.</param>
    public virtual void AddHandler([NotNull] InputGesture inputGesture, [NotNull] EventHandler handler)
    {
      // The handler is wrapped as an ICommand so it can share the gesture binding path. Removal by
      // handler later finds it through EventHandlerCommand.Handler.
      AddHandler(inputGesture, new EventHandlerCommand(handler));
    }

    /// <summary>
    /// Registers an <see cref="T:System.Windows.Input.ExecutedRoutedEventHandler"/> and potentially <see cref="T:System.Windows.Input.CanExecuteRoutedEventHandler"/> with the given <paramref name="command"/>.
    /// 
    /// The last added handlers will have precedence over previously added ones.
    /// </summary>
    /// <param name="command">The command to register the handlers with.</param>
    /// <param name="executedHandler">The handler to register for the <see cref="T:System.Windows.Input.ExecutedRoutedEventHandler"/></param>
    /// <param name="canExecuteHandler">The handler to register for the <see cref="T:System.Windows.Input.CanExecuteRoutedEventHandler"/></param>
    public virtual void AddCommandHandler([NotNull] ICommand command, [CanBeNull] ExecutedRoutedEventHandler executedHandler, [CanBeNull] CanExecuteRoutedEventHandler canExecuteHandler)
    {
      // There is one entry, and one CommandBinding, per command. Repeated calls only add handler
      // pairs to the existing entry.
      CommandEntry entry = FindEntry(command);
      if (entry == null)
      {
        entry = new CommandEntry(command, this);
        // Add command binding that connects the given command with this input mode
        CommandBinding commandBinding = new CommandBinding(command, entry.OnExecuted, entry.OnCanExecute);
        //Keep reference for later to be able to remove/unregister
        entry.commandBinding = commandBinding;
        commandEntries.Add(entry);
        // When already installed, the new binding is put on the canvas right away and recorded, as
        // Install would do, so a full reinstall is avoided.
        if (Installed)
        {
          InsertCommandBinding(commandBinding);
          if (command is RoutedCommand)
            foreach (InputGesture inputGesture in ((RoutedCommand)command).InputGestures)
            {
              var binding = new InputBinding(command, inputGesture);
              InsertInputBinding(binding);
              this.installedInputBindings.Add(binding);
            }
          installedCommandBindings.Add(commandBinding);
        }
      }

      // AddHandlers inserts at the front, so the newest pair is consulted first during dispatch.
      entry.AddHandlers(executedHandler, canExecuteHandler);
    }

    [CanBeNull]
    private CommandEntry FindEntry([NotNull] ICommand command)
    {
      // Commands are matched by reference equality on ICommand.
      return commandEntries.FirstOrDefault(entry => entry.commandBinding.Command == command);
    }
    /// <summary>
    /// Removes the <see cref="T:System.Windows.Input.ExecutedRoutedEventHandler"/> and <see cref="T:System.Windows.Input.CanExecuteRoutedEventHandler"/> handlers for the given <see cref="T:System.Windows.Input.ICommand"/>.
    /// </summary>
    /// <param name="command">The command to remove the handlers for.</param>
    public void RemoveCommandEntry([NotNull] ICommand command)
    {
      // The loop breaks right after the Remove, so the list is not modified while it is still
      // being enumerated.
      foreach (CommandEntry entry in commandEntries)
      {
        if (entry.Command == command)
        {
          // All handler pairs for the command are dropped together with the entry.
          commandEntries.Remove(entry);
          break;
        }
      }
      Reinstall();
    }

    /// <summary>
    /// Removes the <see cref="T:System.Windows.Input.ExecutedRoutedEventHandler"/> and <see cref="T:System.Windows.Input.CanExecuteRoutedEventHandler"/> handlers that were previously added via
    /// <see cref="AddCommandHandler" />
    /// for the given <paramref name="command"/>.
    /// </summary>
    /// <param name="command">The command to remove the handlers for.</param>
    /// <param name="executedHandler">The <see cref="T:System.Windows.Input.ExecutedRoutedEventHandler"/> to remove.</param>
    /// <param name="canExecuteHandler">The <see cref="T:System.Windows.Input.CanExecuteRoutedEventHandler"/> to remove.</param>
    public void RemoveCommandHandler([NotNull] ICommand command, [CanBeNull] ExecutedRoutedEventHandler executedHandler, [CanBeNull] CanExecuteRoutedEventHandler canExecuteHandler)
    {
      CommandEntry entry = FindEntry(command);
      if (entry != null)
      {
        entry.RemoveHandlers(executedHandler, canExecuteHandler);
        // The entry and its binding stay as long as any handler pair remains. Once the last pair
        // is gone, the entry is dropped and the bindings are rebuilt.
        if (entry.handlerPairs.Count == 0)
        {
          commandEntries.Remove(entry);
          Reinstall();
        }
      }
    }

    /// <summary>
    /// Registers the <paramref name="command"/> as a handler for the specified <paramref name="inputGesture"/>.
    /// 
    /// The last added handlers will have precedence over previously added ones.
    /// </summary>
    /// <param name="inputGesture">The gesture to specify the handler for.</param>
    /// <param name="command">The ICommand handler to register with the given gesture.</param>
    public virtual void AddHandler([NotNull] InputGesture inputGesture, [NotNull] ICommand command)
    {
      IList<GestureCommand> commands;
      if (!gestureCommands.TryGetValue(inputGesture, out commands))
      {
        commands = new List<GestureCommand>();
        gestureCommands.Add(inputGesture, commands);
      }
      // Each call creates a new wrapper, even for a command already registered for this gesture.
      // The wrapper starts with the mode's current Enabled state.
      GestureCommand cmd = new GestureCommand(command, this);
      commands.Add(cmd);

      if (Installed)
      {
        // An InputBinding is created per wrapper. Several commands on one gesture yield several
        // canvas bindings.
        var binding = new InputBinding(cmd, inputGesture);
        InsertInputBinding(binding);
        installedInputBindings.Add(binding);
      }
    }

    private void InsertInputBinding([NotNull] InputBinding binding)
    {
      // New bindings go to index 0, so this mode's bindings come before ones already on the
      // canvas. The newest registration is tried first.
      if (Canvas.InputBindings.Count == 0)
        this.Canvas.InputBindings.Add(binding);
      else
        Canvas.InputBindings.Insert(0, binding);
    }

    private void InsertCommandBinding([NotNull] CommandBinding binding)
    {
      if (Canvas.CommandBindings.Count == 0)
        this.Canvas.CommandBindings.Add(binding);
      else
        Canvas.CommandBindings.Insert(0, binding);
    }

    /// <summary>
    /// Unregisters the given <paramref name="command"/>.
    /// </summary>
    /// <remarks>If the command is the only command for its inputGesture, the whole inputGesture gets removed.</remarks>
    /// <param name="inputGesture">The inputGesture for which to remove the command.</param>
    /// <param name="command">The <see cref="T:System.Windows.Input.ICommand"/> to remove.</param>
    public virtual void RemoveHandler([NotNull] InputGesture inputGesture, [NotNull]  ICommand command)
    {
      IList<GestureCommand> commands;
      if (gestureCommands.TryGetValue(inputGesture, out commands))
      {
        // The break makes removing during enumeration safe, and only the first wrapper for the
        // command is removed.
        foreach (var cmd in commands)
        {
          if (cmd.WrappedCommand == command)
          {
            commands.Remove(cmd);
            break;
          }
        }
        if (commands.Count == 0)
        {
          gestureCommands.Remove(inputGesture);
        }
      }
      Reinstall();
    }

    /// <summary>
    /// Re-creates the input bindings if this input mode is installed.
    /// </summary>
    private void Reinstall()
    {
      // Reinstall does a full uninstall and install with the same context. This is how removals
      // reach the canvas, because bindings are stored by instance.
      if (Installed)
      {
        IInputModeContext ctx = InputModeContext;
        Uninstall(ctx);
        Install(ctx);
      }
    }


    /// <summary>
    /// Removes the handler from the given <paramref name="inputGesture"/>.
    /// </summary>
    /// <remarks>If the handler is the only handler for its inputgesture, the whole inputGesture gets removed.</remarks>
    /// <param name="inputGesture">The gesture for which to remove the handler.</param>
    /// <param name="handler">The handler to remove.</param>
    public virtual void RemoveHandler([NotNull] InputGesture inputGesture, [NotNull] EventHandler handler)
    {
      IList<GestureCommand> commands;
      if (gestureCommands.TryGetValue(inputGesture, out commands))
      {
        // If no wrapper holds this handler, command stays null and Remove(null) just returns
        // false.
        GestureCommand command = null;
        foreach (var cmd in commands)
        {
          if (cmd.WrappedCommand is EventHandlerCommand && ((EventHandlerCommand) cmd.WrappedCommand).Handler == handler)
          {
            command = cmd;
            break;
          }
        }
        // Only wrappers around an EventHandlerCommand are matched. A handler registered through
        // the ICommand overload is not found here.
        commands.Remove(command);
        if (commands.Count == 0)
        {
          gestureCommands.Remove(inputGesture);
        }
      }
      Reinstall();
    }
    #endregion

    #region Keypress event handling

    private void OnCompoundKeyReleased(object sender, CanvasKeyEventArgs args)
    {
      DispatchKeyEvent(sender, args);
    }

    private void OnCompoundKeyTyped(object sender, CanvasKeyEventArgs args)
    {
      DispatchKeyEvent(sender, args);
    }

    private void OnCompoundKeyPressed(object sender, CanvasKeyEventArgs args)
    {
      DispatchKeyEvent(sender, args);
    }
    #endregion

    #region Recognizer management
    /// <summary>
    /// returns an enumerator of all recognizers currently registered within this instance.
    /// </summary>
    /// <seealso cref="AddHandler(IEventFilter,System.EventHandler)"/>
    [NotNull]
    public IEnumerator<IEventFilter> GetRecognizers()
    {
      return this.recognizerHandlers.Keys.GetEnumerator();
    }

    /// <summary>
    /// Removes the given recognizer, so that it will no longer be considered for dispatches.
    /// </summary>
    /// <param name="recognizer">the recognizer to remove</param>
    public virtual void RemoveRecognizer([NotNull] IEventFilter recognizer)
    {
      recognizerHandlers.Remove(recognizer);
    }

    /// <summary>
    /// Clears all currently registered recognizer (thus removing ALL of them)
    /// </summary>
    public virtual void ClearRecognizers ()
    {
      recognizerHandlers.Clear();
    }

    /// <summary>
    /// return an enumerator of all handlers currently registered for the given recognizer.
    /// May be empty if the recognizer is currently not registered within this instance.
    /// </summary>
    /// <param name="recognizer">the recognizer to query the handlers for</param>
    /// <seealso cref="AddHandler(IEventFilter,System.EventHandler)"/>
    [NotNull]
    public IEnumerator<EventHandler> GetRecognizerHandlers([NotNull] IEventFilter recognizer)
    {
      IList<EventHandler> handlers;
      if (recognizerHandlers.TryGetValue(recognizer, out handlers))
        return handlers.GetEnumerator();
      return new List<EventHandler>(0).GetEnumerator();
    }
    #endregion

    #region Overrides of InputModeBase
    /// <summary>
    /// Invoked when this instance is disabled. 
    /// By default this disables all commands that are bound to gestures.
    /// </summary>
    protected override void OnDisabled()
    {
      // The wrappers are switched off first, so their CanExecuteChanged fires before the base
      // reacts to the disable.
      foreach (KeyValuePair<InputGesture, IList<GestureCommand>> kvp in this.gestureCommands)
      {
        foreach (GestureCommand command in kvp.Value)
        {
          command.SetEnabled(false);
        }
      }

      base.OnDisabled();

      // The requery is forced only when this mode has commands whose displayed state could change.
      if (this.gestureCommands.Count > 0 || this.commandEntries.Count > 0)
      {
        //invalidate command bindings so that they do not appear as enabled in Toolbars, ...
        CommandManager.InvalidateRequerySuggested();
      }
    }

    /// <summary>
    /// Invoked after this instance is enabled. 
    /// By default this enables all commands that are bound to gestures again.
    /// </summary>
    protected override void OnEnabled()
    {
      // The base runs first so Enabled is true before the wrappers raise CanExecuteChanged.
      // Listeners then requery and see the enabled state.
      base.OnEnabled();

      foreach (KeyValuePair<InputGesture, IList<GestureCommand>> kvp in this.gestureCommands)
      {
        foreach (GestureCommand command in kvp.Value)
        {
          command.SetEnabled(true);
        }
      }

      if (this.gestureCommands.Count > 0 || this.commandEntries.Count > 0)
      {
        //invalidate command bindings so that they appear as enabled in Toolbars, ...
        CommandManager.InvalidateRequerySuggested();
      }
    }
    #endregion

    /// <summary>
    /// Dispatches a key event to all registered event handlers.
    /// </summary>
    /// <param name="sender">the sender of the event</param>
    /// <param name="args">the event arguments</param>
    protected virtual void DispatchKeyEvent([NotNull] object sender, [NotNull] CanvasKeyEventArgs args)
    {
      // A disabled mode ignores key events completely. Handled is not set, so the event stays
      // available to others.
      if (Enabled)
      {
        foreach (KeyValuePair<IEventFilter, IList<EventHandler>> kvp in recognizerHandlers)
        {
          // Every matching recognizer fires, not just the first. Handled is set on each match.
          if (kvp.Key.Filter(sender, args))
          {
            args.Handled = true;
            // Ownership is requested and released immediately, which makes other modes cancel
            // before the handlers run.
            RequestOwnership();
            ReleaseOwnership();
            foreach (EventHandler handler in kvp.Value)
            {
              // Handlers receive this mode as sender and no event data.
              handler(this, EventArgs.Empty);
            }
          }
        }
      }
    }

    /// <summary>
    /// This claims briefly only while the mode is installed and enabled. A false result tells the
    /// caller not to run the command.
    /// </summary>
    private bool ClaimOwnership([NotNull] GestureCommand command)
    {
      if (Installed)
      {
        if (Enabled)
        {
          RequestOwnership();
          ReleaseOwnership();
          return true;
        }
      }
      return false;
    }

    private bool ClaimOwnership([NotNull] CommandEntry entry)
    {
      if (Installed)
      {
        if (Enabled)
        {
          RequestOwnership();
          ReleaseOwnership();
          return true;
        }
      }
      return false;
    }
  
    internal class CommandEntry {
      /// <summary>
      /// All current <see cref="T:System.Windows.Input.ExecutedRoutedEventHandler"/> and <see cref="T:System.Windows.Input.CanExecuteRoutedEventHandler"/> that have been registered with the command bound by this binding.
      /// </summary>
      internal struct HandlerPair {
        /// <summary>
        /// The current <see cref="T:System.Windows.Input.CanExecuteRoutedEventHandler"/>.
        /// </summary>
        public CanExecuteRoutedEventHandler CanExecuteHandler;

        /// <summary>
        /// The current <see cref="T:System.Windows.Input.ExecutedRoutedEventHandler"/>
        /// </summary>
        public ExecutedRoutedEventHandler ExecutedHandler;
      }

      internal readonly ICommand Command;
      internal readonly IList<HandlerPair>
          handlerPairs = new List<HandlerPair>();

      private readonly CommandInputMode inputMode;
      internal CommandBinding commandBinding;

      /// <summary>
      /// Creates an entry for the given command.
      /// </summary>
      /// <param name="command">The command to bind. May not be <see langword="null"/>.</param>
      /// <param name="inputMode">The input mode to bind the command to.</param>
      public CommandEntry([NotNull] ICommand command, [NotNull] CommandInputMode inputMode) {
        Command = command;
        this.inputMode = inputMode;
      }

      /// <summary>
      /// Interal method to add an <see cref="T:System.Windows.Input.ExecutedRoutedEventHandler"/> and <see cref="T:System.Windows.Input.CanExecuteRoutedEventHandler"/>
      /// </summary>
      /// <param name="executedHandler">The executed handler to add.</param>
      /// <param name="canExecuteHandler">The can execute handler to add.</param>
      public void AddHandlers([CanBeNull] ExecutedRoutedEventHandler executedHandler, [CanBeNull] CanExecuteRoutedEventHandler canExecuteHandler) {
        // Inserting at index 0 gives later registrations precedence.
        handlerPairs.Insert(0, new HandlerPair {CanExecuteHandler = canExecuteHandler, ExecutedHandler = executedHandler});
      }

      public void RemoveHandlers([CanBeNull] ExecutedRoutedEventHandler executedHandler, [CanBeNull] CanExecuteRoutedEventHandler canExecuteHandler) {
        // Struct equality compares both delegates. Removal needs the exact same pair, nulls
        // included.
        handlerPairs.Remove(new HandlerPair {CanExecuteHandler = canExecuteHandler, ExecutedHandler = executedHandler});
      }

      /// <summary>
      /// Executes the registered handlers for the command.
      /// </summary>
      /// <param name="sender">The command source. </param><param name="args">The event arguments.</param>
      public void OnExecuted([NotNull] object sender, [NotNull] ExecutedRoutedEventArgs args) {
        // While disabled, the routed execute is swallowed so bubbling cannot reach other bindings.
        if (!inputMode.Enabled) {
          // Switch off all commands while input mode is disabled
          args.Handled = true;
        }
        else {
          // Dispatch routed event to all registered executed handlers
          if (this.handlerPairs != null) {
            // If ownership cannot be claimed, the event is still marked handled and no handler
            // runs.
            if (inputMode.ClaimOwnership(this))
              this.DispatchExecuted(sender, args);
            else
              args.Handled = true;
          }
        }
      }

      /// <summary>
      /// Checks whether it is okay to execute the command at the moment.
      /// </summary>
      /// <param name="sender">The command source. </param><param name="args">Holds the result. This instance will set
            ///             <see cref="P:System.Windows.Input.CanExecuteRoutedEventArgs.CanExecute"/>, defaults to <see langword="false"/>.</param>
      public void OnCanExecute([NotNull] object sender, [NotNull] CanExecuteRoutedEventArgs args) {
        // Disable all commands if not enabled
        if (!inputMode.Enabled) {
          args.CanExecute = false;
          args.Handled = true;
          return;
        }
        // Dispatch routed event to all registered can execute handlers
        if (this.handlerPairs == null || this.handlerPairs.Count == 0)
        {
          // An entry with no handler pairs counts as always executable.
          args.CanExecute = true;
          args.Handled = true;
        }
        else
          this.DispatchCanExecute(sender, args);
      }

      private void DispatchCanExecute([NotNull] object sender, [NotNull] CanExecuteRoutedEventArgs args) {
        if (!args.Handled) {
          // The result is the OR of the handlers' answers. A pair without a can-execute handler
          // counts as true. Example: the answers false then true give true. The loop stops once a
          // handler sets Handled.
          bool canExecute = false;
          foreach (HandlerPair pair in handlerPairs) {
            CanExecuteRoutedEventHandler handler = pair.CanExecuteHandler;
            if (handler == null) {
              canExecute = true;
              args.CanExecute = true;
              if (args.Handled)
                break;
            } else {
              handler(sender, args);
              canExecute |= args.CanExecute;
              args.CanExecute = canExecute;
              if (args.Handled)
                break;
            }
          }
        } else {
          return;
        }
      }

      /// <summary>
      /// Handlers run newest first and stop at the first one that sets Handled. Pairs without an
      /// executed handler are skipped.
      /// </summary>
      private void DispatchExecuted([NotNull] object sender, [NotNull] ExecutedRoutedEventArgs args) {
        if (!args.Handled) {
          foreach (HandlerPair pair in this.handlerPairs) {
            ExecutedRoutedEventHandler handler = pair.ExecutedHandler;
            if (handler == null)
              continue;
            handler(sender, args);
            if (args.Handled)
              break;
          }
        } else {
          return;
        }
      }
    }

    internal class EventHandlerCommand : ICommand {
      internal readonly EventHandler
          Handler;

      /// <summary>
      /// Creates an <see cref="EventHandlerCommand"/> that is bound to the given handler
      /// </summary>
      /// <param name="handler">The handler to invoke.</param>
      public EventHandlerCommand([NotNull] EventHandler handler) {
        Handler = handler;
      }

      /// <summary>
      /// Is not supported and does nothing 
      /// </summary>
      public event EventHandler CanExecuteChanged {
        // Subscriptions are dropped silently because CanExecute is constant.
        add { }
        remove { }
      }

      /// <summary>
      /// Simply redirects the call to the <see cref="T:System.EventHandler"/> handler.
      /// </summary>
      /// <param name="parameter">ignored</param>
      public void Execute(object parameter) {
        Handler(this, EventArgs.Empty);
      }

      /// <summary>
      /// Always returns <see langword="true"/>.
      /// </summary>
      /// <param name="parameter">ignored</param>
      /// <returns><see langword="true"/></returns>
      public bool CanExecute(object parameter) {
        return true;
      }
    }



    /// <summary>
    /// Command class that wraps a given command and controls the CanExecute state via a flag on this input mode.
    /// We can't use commands directly because InputBindings don't save state and thus can't be inacitvated.
    /// </summary>
    private class GestureCommand : ICommand {
      private bool
          enabled;

      internal readonly ICommand WrappedCommand;

      private readonly CommandInputMode inputMode;

      public event EventHandler CanExecuteChanged;

      /// <summary>
      /// Creates an instance of this command that wraps the given <paramref name="command"/>.
      /// </summary>
      /// <param name="command">The <see cref="T:System.Windows.Input.ICommand"/> to wrap.</param>
      /// <param name="inputMode">The <see cref="CommandInputMode"/> that uses this instance.</param>
      public GestureCommand([NotNull] ICommand command, [NotNull] CommandInputMode inputMode) {
        WrappedCommand = command;
        this.inputMode = inputMode;
        // The wrapper starts with the mode's enabled state so it is correct before Install syncs
        // it.
        enabled = inputMode.Enabled;
        // The wrapped command holds the subscription only through a weak reference. A long-lived
        // command therefore does not keep this wrapper alive.
        command.CanExecuteChanged += new WeakCanExecuteHandler(this).OnChanged;
      }

      /// <summary>
      /// Executes the wrapped command if it can be executed at the moment.
      /// </summary>
      /// <param name="parameter">The execution parameter.</param>
      public void Execute(object parameter) {
        // The CanExecute check gives gesture execution the same rules the UI shows.
        if (CanExecute(parameter)) {
          if (inputMode.ClaimOwnership(this)) {
            WrappedCommand.Execute(parameter);
          }
        }
      }

      /// <summary>
      /// Returns the current CanExecute state of the wrapped command, or <see langword="false"/> if this command is disabled.
      /// </summary>
      /// <returns>
      /// The result of <c>iCommand.CanExecute(parameter)</c>
      /// </returns>
      /// <param name="parameter">The execution parameter being checked.</param>
      public bool CanExecute(object parameter) {
        // When disabled, the wrapped command is never asked.
        return enabled && WrappedCommand.CanExecute(parameter);
      }

      internal void SetEnabled(bool value) {
        // The event is raised only on an actual change.
        if (enabled != value) {
          enabled = value;

          if (this.CanExecuteChanged != null) {
            // invalidate state of this command.
            this.CanExecuteChanged(this, EventArgs.Empty);
          }
        }
      }

      internal void OnWrappedCanExecuteChanged(object sender, EventArgs args) {
        // Wrapped changes are not passed on while disabled, because the state stays false anyway.
        if (enabled) {
          if (this.CanExecuteChanged != null) {
            // re-dispatch the event from wrapped command
            this.CanExecuteChanged(this, args);
          }
        }
      }


      /// <summary>
      /// This weak reference subclass is used to make this input mode be GC'ed while still holding a handler to an commands event.
      /// </summary>
      private class WeakCanExecuteHandler : WeakReference {
        public WeakCanExecuteHandler([NotNull] GestureCommand command)
            : base(command) {
        }

        public void OnChanged([NotNull] object sender, [NotNull] EventArgs args) {
          // Once the wrapper has been collected, the subscription removes itself the next time the
          // wrapped command raises the event.
          var wrapper = Target as GestureCommand;
          if (wrapper != null)
            wrapper.OnWrappedCanExecuteChanged(sender, args);
          else
            ((ICommand)sender).CanExecuteChanged -= OnChanged;
        }
      }
    }
  }
}
