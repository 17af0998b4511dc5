namespace zaldaNia.Controls.Input
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Input;
    using zaldaNia.Controls;

    /// <summary>
    /// Input mode that dispatches the keyboard input of a <see cref="CanvasControl" /> to registered recognizers,
    /// input gestures and commands.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Handlers are only invoked while the <see cref="P:Controller" /> of this instance is active.
    /// </para>
    /// <para>
    /// Bindings are added to the <see cref="P:Canvas" /> when this instance is installed and removed again when it is uninstalled.
    /// </para>
    /// </remarks>
    public class InputGestureBase : IInputMode
    {
        private IInputModeContext inputModeContext;
        private ConcurrencyController controller;
        private int priority;
        private bool exclusive = true;
        private bool enabled = true;

        private readonly IDictionary<EventRecognizer, IList<EventHandler<EventArgs>>> recognizerHandler =
            new Dictionary<EventRecognizer, IList<EventHandler<EventArgs>>>();

        private readonly IDictionary<InputGesture, IList<CommandHandlerImpl>> inputGesture2CommandHandler =
            new Dictionary<InputGesture, IList<CommandHandlerImpl>>();

        private readonly IList<InputBinding> inputBindings = new List<InputBinding>();
        private readonly IList<CommandBinding> commandBindings = new List<CommandBinding>();
        private readonly IList<PreCommandHandler> commandHandler = new List<PreCommandHandler>();

        /// <summary>
        /// Gets or sets the priority of this instance.
        /// </summary>
        public int Priority
        {
            get { return priority; }
            set
            {
                // The controller is notified only on an actual change, and only while one is
                // attached.
                if (priority != value)
                {
                    priority = value;
                    if (Controller != null)
                    {
                        Controller.OnPriorityChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance runs exclusively.
        /// </summary>
        /// <value>
        /// The value is passed on to the <see cref="P:Controller" />. The default is <see langword="true"/>.
        /// </value>
        public bool Exclusive
        {
            get { return exclusive; }
            set
            {
                if (exclusive != value)
                {
                    exclusive = value;
                    if (Controller != null)
                    {
                        Controller.Exclusive = exclusive;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if this instance is enabled; otherwise, <see langword="false" />. The default is <see langword="true" />.
        /// </value>
        // use obfuscation attribute to kill the default attribute naming (we want the name to be just "Enabled"
        // without a "Property" postfix) this is important to get the right names when serializing with BAML
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    if (controller != null)
                    {
                        controller.Enabled = value;
                    }
                }
            }
        }

        /// <summary>
        /// Tries to stop this instance.
        /// </summary>
        /// <returns><see langword="true" /> if this instance has been stopped.</returns>
        public virtual bool TryStop()
        {
            // The mode stops only when it does not hold the mutex. While it holds the mutex, the
            // call returns false and OnStopped is not called. A controller must be installed.
            if (!Controller.HasMutex())
            {
                OnStopped();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Cancels this instance by disabling and re-enabling its controller.
        /// </summary>
        public virtual void Cancel()
        {
            // Switching the controller off and on again resets its state. This only happens, and
            // OnCanceled only runs, if the controller was enabled.
            if (Controller.Enabled)
            {
                Controller.Enabled = false;
                Controller.Enabled = true;
                OnCanceled();
            }
        }

        /// <summary>
        /// Gets the context this instance is installed in.
        /// </summary>
        public IInputModeContext InputModeContext
        {
            get { return inputModeContext; }
        }

        /// <summary>
        /// Gets the canvas of the context this instance is installed in, or <see langword="null" /> if it is not installed.
        /// </summary>
        [CanBeNull]
        public CanvasControl Canvas
        {
            get
            {
                if (inputModeContext == null)
                {
                    return null;
                }
                return inputModeContext.CanvasControl;
            }
        }

        /// <summary>
        /// Gets the controller this instance has been installed with.
        /// </summary>
        [CanBeNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        protected ConcurrencyController Controller
        {
            get { return controller; }
            private set
            {
                if (controller != value)
                {
                    if (controller != null)
                    {
                        // The previous controller is disabled before it is detached, so it cannot
                        // stay active without an owner.
                        controller.Enabled = false;
                        controller.ActiveChanged -= OnControllerActiveChanged;
                    }
                    controller = value;
                    if (controller != null)
                    {
                        controller.ActiveChanged += OnControllerActiveChanged;
                        // The new controller takes over this instance's current Exclusive and
                        // Enabled values.
                        controller.Exclusive = Exclusive;
                        controller.Enabled = Enabled;
                    }
                }
            }
        }

        private void OnControllerActiveChanged(object sender, EventArgs e)
        {
            // Activation enables the gesture commands. Deactivation releases the mutex and
            // disables them.
            if (controller.Active)
            {
                OpenGestureInternal();
                return;
            }
            CancelGestureInternal();
        }

        /// <summary>
        /// Called when this instance has been stopped.
        /// </summary>
        protected virtual void OnStopped()
        {
        }

        /// <summary>
        /// Called when this instance has been canceled.
        /// </summary>
        protected virtual void OnCanceled()
        {
        }

        /// <summary>
        /// Installs this instance into the given context and adds all bindings to the canvas.
        /// </summary>
        public virtual void Install(IInputModeContext context, ConcurrencyController concurrencyController)
        {
            // Canvas is read right after the context is stored. The given context must therefore
            // supply a non-null CanvasControl.
            inputModeContext = context;
            Canvas.CompoundKeyPressed += OnCompoundKeyPressed;
            Canvas.CompoundKeyTyped += OnCompoundKeyTyped;
            Canvas.CompoundKeyReleased += OnCompoundKeyReleased;
            foreach (var pair in inputGesture2CommandHandler)
            {
                var gesture = pair.Key;
                foreach (var item in pair.Value)
                {
                    // This gives every gesture command an explicit enabled state, so from here on
                    // CanExecute uses the flag rather than the controller's Active state.
                    item.IsEnabled = Enabled;
                    InputBinding binding = new InputBinding(item, gesture);
                    AddInputBindingToCanvas(binding);
                    inputBindings.Add(binding);
                }
            }
            foreach (var handler in commandHandler)
            {
                AddCommandBindingToCanvas(handler.commandBinding);
                commandBindings.Add(handler.commandBinding);
                var routedCommand = handler.commandBinding.Command as RoutedCommand;
                if (routedCommand != null)
                {
                    // Gestures declared on a RoutedCommand get their own InputBindings. These are
                    // tracked in inputBindings so that Uninstall removes them as well.
                    foreach (InputGesture gesture in routedCommand.InputGestures)
                    {
                        InputBinding binding = new InputBinding(handler.commandBinding.Command, gesture);
                        AddInputBindingToCanvas(binding);
                        inputBindings.Add(binding);
                    }
                }
            }
            // The controller is assigned last so that every binding is already on the canvas
            // before the ActiveChanged subscription can enable the handlers.
            Controller = concurrencyController;
        }

        /// <summary>
        /// Removes all bindings of this instance from the canvas and uninstalls it from the given context.
        /// </summary>
        public virtual void Uninstall(IInputModeContext context)
        {
            // The controller is detached first, which disables it and unsubscribes ActiveChanged
            // before any binding is taken off the canvas.
            Controller = null;
            foreach (var binding in commandBindings)
            {
                Canvas.CommandBindings.Remove(binding);
            }
            foreach (var binding in inputBindings)
            {
                Canvas.InputBindings.Remove(binding);
            }
            commandBindings.Clear();
            inputBindings.Clear();
            Canvas.CompoundKeyPressed -= OnCompoundKeyPressed;
            Canvas.CompoundKeyTyped -= OnCompoundKeyTyped;
            Canvas.CompoundKeyReleased -= OnCompoundKeyReleased;
            inputModeContext = null;
        }

        /// <summary>
        /// Adds a handler that is invoked when the given recognizer accepts a key event.
        /// </summary>
        /// <param name="recognizer">The recognizer.</param>
        /// <param name="handler">The handler to invoke.</param>
        public virtual void Add([NotNull] EventRecognizer recognizer, [NotNull] EventHandler<EventArgs> handler)
        {
            IList<EventHandler<EventArgs>> recogHandler;
            if (!recognizerHandler.TryGetValue(recognizer, out recogHandler))
            {
                recogHandler = new List<EventHandler<EventArgs>>();
                recognizerHandler.Add(recognizer, recogHandler);
            }
            recogHandler.Add(handler);
        }

        /// <summary>
        /// Removes the given handler for the given recognizer.
        /// </summary>
        /// <remarks>
        /// If this call removes all handlers for the specified recognizer, the recognizer is removed
        /// completely.
        /// </remarks>
        /// <param name="recognizer">The recognizer.</param>
        /// <param name="handler">The handler to remove.</param>
        public virtual void Remove([NotNull] EventRecognizer recognizer, [NotNull] EventHandler<EventArgs> handler)
        {
            IList<EventHandler<EventArgs>> recogHandler;
            if (recognizerHandler.TryGetValue(recognizer, out recogHandler))
            {
                recogHandler.Remove(handler);
                // The recognizer is removed from the map once its last handler is gone, so
                // GetInstalledRecognizers no longer reports it.
                if (recogHandler.Count == 0)
                {
                    recognizerHandler.Remove(recognizer);
                }
            }
            // we changed input bindings => update them, if we actually have to force re-add
            ForceReAddInputBindings();
        }

        /// <summary>
        /// Binds the specified <see cref="InputGesture"/> to a command that invokes the given handler.
        /// </summary>
        /// <param name="inputGesture">The input gesture.</param>
        /// <param name="handler">The handler to invoke.</param>
        public virtual void Add([NotNull] InputGesture inputGesture, [NotNull] EventHandler<EventArgs> handler)
        {
            // The handler is wrapped in a command that is always executable. The Remove overload
            // that takes an EventHandler finds the wrapper again by comparing the handler it
            // holds.
            Add(inputGesture, new DummyICommand(handler));
        }

        /// <summary>
        /// Adds <see cref="CommandBinding" />s for the given command to the canvas.
        /// </summary>
        /// <param name="command">the command to create a binding for</param>
        /// <param name="executedHandler">your handler which handles when the input gesture has been triggered.</param>
        /// <param name="canExecuteHandler">an optional handler that determines if in the given context the command can execute.</param>
        public virtual void AddCommand([NotNull] ICommand command, [CanBeNull] ExecutedRoutedEventHandler executedHandler,
            [CanBeNull] CanExecuteRoutedEventHandler canExecuteHandler = null)
        {
            // At most one PreCommandHandler, and so one CommandBinding, exists per command.
            // Commands are matched by reference.
            var commandHandler = GetCommandHandler(command);
            if (commandHandler == null)
            {
                // create our own command handler to execute with dispatching
                commandHandler = new PreCommandHandler(command, this);
                // create command binding for command
                var commandBinding = new CommandBinding(command, commandHandler.ExecuteCommand,
                    commandHandler.QueryEnabled);
                commandHandler.commandBinding = commandBinding;
                this.commandHandler.Add(commandHandler);

                // When not installed, the handler is only recorded. Install creates the canvas
                // bindings for it later.
                if (inputModeContext != null)
                {
                    AddCommandBindingToCanvas(commandBinding);
                    // create input binding for each gesture
                    if (command is RoutedCommand)
                    {
                        foreach (InputGesture gesture in ((RoutedCommand)command).InputGestures)
                        {
                            InputBinding binding = new InputBinding(command, gesture);
                            AddInputBindingToCanvas(binding);
                            inputBindings.Add(binding);
                        }
                    }
                    commandBindings.Add(commandBinding);
                }
            }
            // The handler pair is added even when a PreCommandHandler already exists, so one
            // command can collect several handler pairs behind a single CommandBinding.
            commandHandler.Add(executedHandler, canExecuteHandler);
        }

        /// <summary>
        /// Returns the pre command handler for the given command or <see langword="null" /> if we don't have one.
        /// </summary>
        private PreCommandHandler GetCommandHandler(ICommand command)
        {
            return commandHandler.FirstOrDefault(item => item.Command == command);
        }

        /// <summary>
        /// Removes the given command from this instance.
        /// </summary>
        public void RemoveCommand([NotNull] ICommand command)
        {
            // Only the first PreCommandHandler for the command is removed. The loop breaks right
            // after the removal, before enumeration continues.
            foreach (var handler in commandHandler)
            {
                if (handler.Command == command)
                {
                    commandHandler.Remove(handler);
                    break;
                }
            }
            // we changed input bindings => update them, if we actually have to force re-add
            ForceReAddInputBindings();
        }

        /// <summary>
        /// Removes the given command from this instance so that specified handlers are not called anymore when the command is executed.
        /// </summary>
        /// <remarks>
        /// If this call removes all handlers for the specified command, the command is removed
        /// completely. 
        /// </remarks>
        /// <param name="command">The command to remove.</param>
        /// <param name="executedRoutedEventHandler">The executed event handler to remove.</param>
        /// <param name="canExecuteRoutedEventHandler">The can execute event handler to remove.</param>
        public void RemoveCommand([NotNull] ICommand command, [CanBeNull] ExecutedRoutedEventHandler executedRoutedEventHandler,
            [CanBeNull] CanExecuteRoutedEventHandler canExecuteRoutedEventHandler)
        {
            var commandHandler = GetCommandHandler(command);
            if (commandHandler != null)
            {
                commandHandler.Remove(executedRoutedEventHandler, canExecuteRoutedEventHandler);
                // The command's binding is rebuilt only when its last handler pair has gone.
                if (commandHandler.handler.Count == 0)
                {
                    // no more handlers for this command left so just remove it
                    this.commandHandler.Remove(commandHandler);
                    // we changed input bindings => update them
                    ForceReAddInputBindings();
                }
            }
        }

        /// <summary>
        /// Binds the specified <see cref="InputGesture"/> to the specified <see cref="ICommand"/> so that this instance
        /// has a handler for the gesture.
        /// </summary>
        /// <param name="inputGesture">The input gesture.</param>
        /// <param name="command">The command to execute.</param>
        public virtual void Add([NotNull] InputGesture inputGesture, [NotNull] ICommand command)
        {
            IList<CommandHandlerImpl> list;
            if (!inputGesture2CommandHandler.TryGetValue(inputGesture, out list))
            {
                list = new List<CommandHandlerImpl>();
                inputGesture2CommandHandler.Add(inputGesture, list);
            }
            var ch = new CommandHandlerImpl(command, this);
            list.Add(ch);
            if (inputModeContext != null)
            {
                InputBinding binding = new InputBinding(ch, inputGesture);
                AddInputBindingToCanvas(binding);
                inputBindings.Add(binding);
            }
        }

        /// <summary>
        /// Adds an <see cref="InputBinding" /> to the <see cref="Canvas" /> at index 0.
        /// </summary>
        private void AddInputBindingToCanvas(InputBinding binding)
        {
            // New bindings go to the front, so bindings added later take precedence over earlier
            // ones and over the canvas's existing bindings. An empty collection gets a plain Add.
            if (Canvas.InputBindings.Count == 0)
            {
                Canvas.InputBindings.Add(binding);
            }
            else
            {
                // make sure that bindings are applied before the default input mode inputs
                Canvas.InputBindings.Insert(0, binding);
            }
        }

        /// <summary>
        /// Adds a <see cref="CommandBinding" /> to the <see cref="Canvas" /> at index 0.
        /// </summary>
        private void AddCommandBindingToCanvas(CommandBinding binding)
        {
            if (Canvas.CommandBindings.Count == 0)
            {
                Canvas.CommandBindings.Add(binding);
            }
            else
            {
                // make sure that bindings are applied before the default input mode inputs
                Canvas.CommandBindings.Insert(0, binding);
            }
        }

        /// <summary>
        /// Removes the handler identified by the specified <see cref="InputGesture"/> and <see cref="ICommand"/> from this instance.
        /// </summary>
        /// <remarks>
        /// If this call removes all handlers for the specified gesture, the gesture is removed
        /// completely. 
        /// </remarks>
        /// <param name="inputGesture">The input gesture.</param>
        /// <param name="command">The command to remove.</param>
        public virtual void Remove([NotNull] InputGesture inputGesture, [NotNull] ICommand command)
        {
            IList<CommandHandlerImpl> list;
            if (inputGesture2CommandHandler.TryGetValue(inputGesture, out list))
            {
                // we already have handlers for this gesture, remove the one for the given command
                foreach (var item in list)
                {
                    // Only the first entry whose command is the same reference is removed, so a
                    // command added twice for the same gesture needs two calls to remove.
                    if (item.command == command)
                    {
                        list.Remove(item);
                        break;
                    }
                }
                // An empty list is dropped so the gesture no longer produces a binding on the next
                // reinstall.
                if (list.Count == 0)
                {
                    inputGesture2CommandHandler.Remove(inputGesture);
                }
                // we changed input bindings => update them, if we actually have to force re-add
                ForceReAddInputBindings();
            }
        }

        /// <summary>
        /// Forces to reregister all input bindings to the underlying <see cref="CanvasControl"/>.
        /// </summary>
        private void ForceReAddInputBindings()
        {
            if (inputModeContext != null)
            {
                // The context and controller are captured first because Uninstall sets both to
                // null. Reinstalling rebuilds every binding from the dictionaries and inserts it
                // again at the front of the canvas collections. Nothing happens while not
                // installed, because Install picks up the current registrations later.
                var ctx = InputModeContext;
                var t = Controller;
                // Uninstalling sets the controller to null, which disables it. Install then
                // assigns it again and restores its Enabled flag from this instance.
                Uninstall(ctx);
                Install(ctx, t);
            }
        }

        /// <summary>
        /// Removes the given input gesture and event handler from this instance so that the specified handler is not called anymore when the gesture
        /// is triggered.
        /// </summary>
        /// <remarks>
        /// If this call removes all handlers for the specified gesture, the gesture is removed
        /// completely. 
        /// </remarks>
        /// <param name="inputGesture">The gesture to remove the handler for. This value must not be <see langword="null" />.</param>
        /// <param name="inputHandler">The handler to remove. This value must not be <see langword="null" />.</param>
        public virtual void Remove([NotNull] InputGesture inputGesture, [NotNull] EventHandler<EventArgs> inputHandler)
        {
            IList<CommandHandlerImpl> list;
            if (inputGesture2CommandHandler.TryGetValue(inputGesture, out list))
            {
                foreach (var item in list)
                {
                    if (item.command is DummyICommand &&
                        ((DummyICommand)item.command).handler == inputHandler)
                    {
                        list.Remove(item);
                        break;
                    }
                }
                if (list.Count == 0)
                {
                    inputGesture2CommandHandler.Remove(inputGesture);
                }
                // we changed input bindings => update them
                ForceReAddInputBindings();
            }
        }

        /// <summary>
        /// Event handler for the CompoundKeyReleased event.
        /// </summary>
        /// <param name="sender">the element that sends the event</param>
        /// <param name="e">the args for the event</param>
        private void OnCompoundKeyReleased(object sender, CompoundKeyEventArgs e)
        {
            PerformRecognizerHandler(sender, e);
        }

        /// <summary>
        /// Event handler for the CompoundKeyTyped event.
        /// </summary>
        /// <param name="sender">the element that sends the event</param>
        /// <param name="e">the args for the event</param>
        private void OnCompoundKeyTyped(object sender, CompoundKeyEventArgs e)
        {
            PerformRecognizerHandler(sender, e);
        }

        /// <summary>
        /// Event handler for the CompoundKeyPressed event.
        /// </summary>
        /// <param name="sender">the element that sends the event</param>
        /// <param name="e">the args for the event</param>
        private void OnCompoundKeyPressed(object sender, CompoundKeyEventArgs e)
        {
            PerformRecognizerHandler(sender, e);
        }

        /// <summary>
        /// Gets the enumeration of installed <see cref="EventRecognizer" />s.
        /// </summary>
        [NotNull]
        public IEnumerable<EventRecognizer> GetInstalledRecognizers()
        {
            // This returns a live view of the keys, so later Add and Remove calls show up in it.
            return recognizerHandler.Keys;
        }

        /// <summary>
        /// Removes the recognizer and all its handler from this instance so that the handlers are not called anymore.
        /// </summary>
        public virtual void Clear([NotNull] EventRecognizer recognizer)
        {
            // This removes recognizer handlers only. Gesture and command bindings stay in place.
            recognizerHandler.Remove(recognizer);
        }

        /// <summary>
        /// Removes all <see cref="EventRecognizer"/>s from this instance so that the handlers are not called anymore.
        /// </summary>
        public virtual void Clear()
        {
            recognizerHandler.Clear();
        }

        /// <summary>
        /// Returns the enumeration of <see cref="EventHandler{TEventArgs}">EventHandler&lt;EventArgs&gt;s</see>
        /// for the given recognizer and if the recognizer was not added as handler an empty enumeration.
        /// </summary>
        [NotNull]
        public IEnumerable<EventHandler<EventArgs>> GetHandlers([NotNull] EventRecognizer recognizer)
        {
            IList<EventHandler<EventArgs>> recogHandler;
            if (recognizerHandler.TryGetValue(recognizer, out recogHandler))
            {
                return recogHandler;
            }
            // When the recognizer is unknown, a new empty list is returned, not null.
            return new List<EventHandler<EventArgs>>(0);
        }

        /// <summary>
        /// Called when the controller has been deactivated. Releases the mutex and disables
        /// the commands bound to input gestures.
        /// </summary>
        protected virtual void CancelGestureInternal()
        {
            if (controller != null)
            {
                controller.ReleaseMutex();
            }
            foreach (var item in inputGesture2CommandHandler)
            {
                foreach (var list in item.Value)
                {
                    list.IsEnabled = false;
                }
            }
            // A requery is triggered only when there are commands whose CanExecute could have
            // changed.
            if (inputGesture2CommandHandler.Count > 0 || commandHandler.Count > 0)
            {
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Called when the controller has been activated. Enables the commands bound to input gestures.
        /// </summary>
        protected virtual void OpenGestureInternal()
        {
            foreach (var item in inputGesture2CommandHandler)
            {
                foreach (var list in item.Value)
                {
                    list.IsEnabled = true;
                }
            }
            if (inputGesture2CommandHandler.Count > 0 || commandHandler.Count > 0)
            {
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Invokes the handlers of all recognizers that accept the given key event, if the controller is active.
        /// A recognized event is marked as handled.
        /// </summary>
        protected virtual void PerformRecognizerHandler([NotNull] object sender, [NotNull] CompoundKeyEventArgs args)
        {
            if (Controller != null && Controller.Active)
            {
                foreach (var pair in recognizerHandler)
                {
                    if (pair.Key(sender, args))
                    {
                        // The event is marked handled for every recognizer that accepts it. All
                        // accepting recognizers still run their handlers, not just the first one.
                        args.Handled = true;
                        // Taking the mutex and releasing it straight away signals the controller
                        // that this mode has consumed input, without keeping the mutex held after
                        // the handlers run.
                        controller.RequestMutex();
                        controller.ReleaseMutex();
                        foreach (var item in pair.Value)
                        {
                            item(this, args);
                        }
                    }
                }
            }
        }

        private bool OpenGesture(CommandHandlerImpl commandHandler)
        {
            if (Controller != null && Controller.Active)
            {
                // This uses the same acquire-then-release pulse as the recognizer path. It returns
                // false while inactive, so the caller skips execution.
                controller.RequestMutex();
                controller.ReleaseMutex();
                return true;
            }
            return false;
        }

        private bool OpenGesture(PreCommandHandler commandHandler)
        {
            if (Controller != null && Controller.Active)
            {
                controller.RequestMutex();
                controller.ReleaseMutex();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Command handler for binding/dispatching RoutedCommands.
        /// </summary>
        internal class PreCommandHandler
        {
            internal readonly ICommand Command;

            private readonly InputGestureBase gesture;
            internal CommandBinding commandBinding;

            internal readonly IList<HandlerAdapter> handler = new List<HandlerAdapter>();

            public PreCommandHandler(ICommand command, InputGestureBase gesture)
            {
                Command = command;
                this.gesture = gesture;
            }

            public void Add([CanBeNull] ExecutedRoutedEventHandler executedHandler, [CanBeNull] CanExecuteRoutedEventHandler canExecuteHandler)
            {
                // Inserting at index 0 means the most recently added handler pair is consulted
                // first. A later handler can therefore mark the event handled and stop older
                // handlers from running.
                handler.Insert(0, new HandlerAdapter(canExecuteHandler, executedHandler));
            }

            public void Remove([CanBeNull] ExecutedRoutedEventHandler executedHandler,
                [CanBeNull] CanExecuteRoutedEventHandler canExecuteHandler)
            {
                // HandlerAdapter is a struct, so List.Remove compares field values, meaning the
                // delegates themselves. Only the first pair whose canExecute and executed
                // delegates both match is removed. Passing just one of the two handlers does not
                // match a pair that was registered with both.
                var ha = new HandlerAdapter(canExecuteHandler, executedHandler);
                handler.Remove(ha);
            }

            public void ExecuteCommand(object sender, ExecutedRoutedEventArgs e)
            {
                // While inactive, the event is marked handled, which stops the command from
                // routing to other bindings.
                if (gesture.Controller == null || !gesture.Controller.Active)
                {
                    e.Handled = true;
                    return;
                }
                if (handler == null)
                {
                    return;
                }
                if (!gesture.OpenGesture(this))
                {
                    e.Handled = true;
                    return;
                }
                PerformExecute(sender, e);
            }

            public void QueryEnabled(object sender, CanExecuteRoutedEventArgs e)
            {
                if (gesture.Controller != null && gesture.Controller.Active)
                {
                    if (handler == null || handler.Count == 0)
                    {
                        // An active command with no handler pairs reports that it can execute.
                        e.CanExecute = true;
                        e.Handled = true;
                        return;
                    }
                    PerformCanExecute(sender, e);
                    return;
                }
                // While inactive, the command reports that it cannot execute, and the query stops
                // here.
                e.CanExecute = false;
                e.Handled = true;
            }

            private void PerformCanExecute(object sender, CanExecuteRoutedEventArgs e)
            {
                if (!e.Handled)
                {
                    bool result = false;
                    foreach (var item in handler)
                    {
                        var h = item.canExecute;
                        if (h == null)
                        {
                            // A pair without a canExecute handler counts as executable. The loop
                            // stops here only if an earlier handler has already marked the event
                            // handled.
                            result = true;
                            e.CanExecute = true;
                            // don't dispatch to the next listener.
                            if (!e.Handled)
                                continue;
                            else
                                return;
                        }
                        h(sender, e);
                        // The results are OR-ed together. Once any handler has reported true,
                        // later handlers cannot turn it back to false. For example, the sequence
                        // true, false gives true.
                        result |= e.CanExecute;
                        e.CanExecute = result;
                        if (!e.Handled)
                            continue;
                        else
                            break;
                    }
                }
            }

            private void PerformExecute(object sender, ExecutedRoutedEventArgs e)
            {
                // A pair without an executed handler is skipped. The first handler that marks the
                // event handled ends the dispatch.
                if (!e.Handled)
                {
                    foreach (var item in handler)
                    {
                        var executedRoutedEvent = item.executed;
                        if (executedRoutedEvent == null)
                            continue;
                        executedRoutedEvent(sender, e);
                        // if handled, don't dispatch to the next handlers.
                        if (!e.Handled)
                            continue;
                        else
                            break;
                    }
                }
            }

            /// <summary>
            /// Structure to hold the CanExecuteHandler and the Executed handlers.
            /// </summary>
            internal struct HandlerAdapter
            {
                public readonly CanExecuteRoutedEventHandler canExecute;
                public readonly ExecutedRoutedEventHandler executed;

                public HandlerAdapter(CanExecuteRoutedEventHandler canExecute, ExecutedRoutedEventHandler executed)
                {
                    this.canExecute = canExecute;
                    this.executed = executed;
                }
            }
        }

        /// <summary>
        /// Template ICommand class.
        /// </summary>
        private class DummyICommand : ICommand
        {
            internal readonly EventHandler<EventArgs> handler;

            public DummyICommand(EventHandler<EventArgs> handler)
            {
                this.handler = handler;
            }

            public event EventHandler CanExecuteChanged
            {
                add
                {
                }
                remove
                {
                }
            }

            public void Execute(object o)
            {
                // The command parameter is ignored. The handler always receives this wrapper as
                // sender and EventArgs.Empty.
                handler(this, EventArgs.Empty);
            }

            public bool CanExecute(object o)
            {
                return true;
            }
        }

        private sealed class CommandHandlerImpl : ICommand
        {
            /// <summary>
            /// This is a three-state flag. While it is null, enablement follows the controller's
            /// Active state. Once IsEnabled has been set (on install, activation or deactivation),
            /// the stored value wins over the controller.
            /// </summary>
            private bool? isEnabled;
            internal readonly ICommand command;
            private readonly InputGestureBase gesture;

            public event EventHandler CanExecuteChanged;

            public CommandHandlerImpl(ICommand command, InputGestureBase gesture)
            {
                this.command = command;
                this.gesture = gesture;
                // The source command keeps only a weak reference to this wrapper, so a long-lived
                // command does not keep the wrapper alive. Once the wrapper has been collected,
                // the callback unsubscribes itself the next time the command raises
                // CanExecuteChanged.
                command.CanExecuteChanged += new WeakEvent(this).CanExecuteChangedCallback;
            }

            public void Execute(object parameter)
            {
                // Execution needs both enablement and the wrapped command's own CanExecute, and it
                // then pulses the controller mutex before running.
                if (CanExecute(parameter))
                {
                    if (gesture.OpenGesture(this))
                    {
                        command.Execute(parameter);
                    }
                }
            }

            public bool CanExecute(object parameter)
            {
                bool f = false;
                if (!isEnabled.HasValue)
                {
                    if (gesture.Controller != null)
                    {
                        f = gesture.Controller.Active;
                    }
                }
                else
                {
                    f = isEnabled.GetValueOrDefault();
                }
                if (f)
                {
                    return command.CanExecute(parameter);
                }
                return false;
            }

            internal bool IsEnabled
            {
                set
                {
                    if (isEnabled != value)
                    {
                        isEnabled = value;
                        // Raising CanExecuteChanged lets WPF query CanExecute again with the new
                        // flag.
                        CanExecuteChanged?.Invoke(this, EventArgs.Empty);
                    }
                }
            }

            void CanExecuteChangedEventProxy(object send, EventArgs e)
            {
                bool f = false;
                if (!isEnabled.HasValue)
                {
                    if (gesture.Controller != null)
                    {
                        f = gesture.Controller.Active;
                    }
                }
                else
                {
                    f = isEnabled.GetValueOrDefault();
                }

                // Change notifications from the wrapped command are forwarded only while this
                // wrapper is enabled.
                if(f)
                    CanExecuteChanged?.Invoke(this, e);
            }

            private class WeakEvent : System.WeakReference
            {
                public WeakEvent(CommandHandlerImpl s) : base(s) { }
                public void CanExecuteChangedCallback(object sender, EventArgs e)
                {
                    CommandHandlerImpl s = Target as CommandHandlerImpl;
                    if (s != null) s.CanExecuteChangedEventProxy(sender, e);
                    else ((ICommand)sender).CanExecuteChanged -= CanExecuteChangedCallback;
                }
            }
        }
    }
}
