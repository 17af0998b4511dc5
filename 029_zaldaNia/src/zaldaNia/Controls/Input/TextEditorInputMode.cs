/*
 * Shows a WPF TextBox as an inline editor on a CanvasControl, placed in world coordinates by
 * Location, Anchor and UpVector, and reports when editing starts, is committed or is canceled
 * through events. Install stores the context, hooks the canvas zoom and viewport events and
 * attaches a ConcurrencyController. Starting an edit requires that controller to grant its mutex;
 * the text box is then added to the canvas input mode group and placed after the next canvas
 * update. Text, zoom, viewport and placement changes rebuild one frozen TransformGroup, which
 * anchors, orients, optionally scales, positions and finally shifts the editor into view.
 * Committing and canceling release the mutex and remove the editor, and losing the controller's
 * activation also ends the edit.
 */
namespace zaldaNia.Controls.Input
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Reflection;
    using global::System.Security;
    using global::System.Windows;
    using global::System.Windows.Controls;
    using global::System.Windows.Input;
    using global::System.Windows.Media;
    using global::zaldaNia.Geometry;

    /// <summary>
    /// Input mode for easy inline editing of a custom <see cref="System.Windows.Controls.TextBox"/>.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public class TextEditorInputMode : IInputMode
    {
        /* Fields */
        private IInputModeContext inputModeContext;
        /// <summary>
        /// Holds the mutex for this mode; it is only attached and detached through the Controller
        /// setter, so the ActiveChanged subscription always follows the current instance.
        /// </summary>
        private ConcurrencyController controller;
        private int priority;
        private TextBox textBox;
        /// <summary>
        /// World point the anchor point of the editor is placed at; SetTransform reads its X and Y
        /// on each layout pass.
        /// </summary>
        [NotNull]
        private IPoint location;
        [NotNull]
        private IPoint anchor;
        /// <summary>
        /// Created once in the constructor so that Install and Uninstall add and remove the same
        /// delegate instance.
        /// </summary>
        private readonly PropertyChangedEventHandler viewportChangedHandler;
        /// <summary>
        /// Written by SetEditing and, when committing, directly by TryStop; the public path is the
        /// Editing property.
        /// </summary>
        private bool isEditing;
        private bool autoStartEditing;
        private bool autoCommitOnFocusLost;
        /// <summary>
        /// Handle returned when the text box is added to the canvas; null whenever no editor is
        /// shown, which lets RemoveEditor be called more than once.
        /// </summary>
        private ICanvasObject editorCanvasObject;
        /// <summary>
        /// Captured in InstallEditor before the text box takes focus, so RestoreCanvasFocus only
        /// hands focus back when the canvas had it to begin with.
        /// </summary>
        private bool canvasHadFocus;
        /// <summary>
        /// The three recognizers are assigned in the constructor and consulted by
        /// OnTextBoxPreviewKeyDown, in the order stop, line break, cancel.
        /// </summary>
        private EventRecognizer addLineBreakRecognizer;
        private EventRecognizer cancelRecognizer;
        private EventRecognizer stopRecognizer;
        private ViewportAdjustment viewportAdjustment;
        private InsetsD safeMargin;
        /// <summary>
        /// Pushed into the controller whenever one is attached or the value changes.
        /// </summary>
        private bool exclusive = true;
        private bool enabled = true;
        private bool autoFocusCanvasOnEditorClosed = true;
        [NotNull]
        private IPoint upVector = (IPoint) new PointD(0d, -1d);
        private bool autoFlip = true;

        /// <summary>
        /// CreateTextBox binds the Style of a generated text box to this key by resource reference,
        /// so an application resource under this key styles the default editor.
        /// </summary>
        [NotNull]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly ResourceKey TextBoxStyleKey = new ComponentResourceKey(typeof(TextEditorInputMode), "TextBoxStyle");

        /// <summary>
        /// Gets or sets the priority of this mode.
        /// </summary>
        public int Priority
        {
            get => priority;
            set
            {
                // The controller is only told about a change, and a value set before a controller
                // is attached is simply stored.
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
        /// Gets or sets a value indicating whether this mode runs exclusively while it holds the mutex.
        /// </summary>
        public bool Exclusive
        {
            get => exclusive;
            set
            {
                // Forwarded to the controller; the Controller setter also copies the current value
                // when a controller is attached.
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
        /// Determines whether the mode is enabled or not.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Enabled
        {
            get => enabled;
            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    // A value set before Install still reaches the controller, because the
                    // Controller setter copies Enabled on attach.
                    if (controller != null)
                    {
                        controller.Enabled = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the context that this instance has been installed in.
        /// </summary>
        public IInputModeContext InputModeContext => inputModeContext;

        /// <summary>
        /// Null before Install and after Uninstall; most layout code dereferences it and therefore
        /// only runs while installed.
        /// </summary>
        [CanBeNull]
        internal CanvasControl Canvas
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
        /// Gets the controller that manages the mutex of this mode.
        /// </summary>
        [CanBeNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        protected ConcurrencyController Controller
        {
            get => controller;
            private set
            {
                // Swapping controllers first disables and unsubscribes the old one, then
                // subscribes the new one and pushes the current Exclusive and Enabled values into
                // it. Uninstall sets this to null.
                if (!ReferenceEquals(controller, value))
                {
                    if (controller != null)
                    {
                        controller.Enabled = false;
                        controller.ActiveChanged -= Controller_ActiveChanged;
                    }

                    controller = value;
                    if (controller != null)
                    {
                        controller.ActiveChanged += Controller_ActiveChanged;
                        controller.Exclusive = Exclusive;
                        controller.Enabled = Enabled;
                    }
                }
            }
        }

        /// <summary>
        /// Routes the controller's single ActiveChanged event to the activation or deactivation
        /// hook, depending on the controller's current Active state.
        /// </summary>
        private void Controller_ActiveChanged(object sender, EventArgs eventArgs)
        {
            if (controller.Active)
            {
                OnConcurrencyControllerActivated();
                return;
            }

            OnConcurrencyControllerDeactivated();
        }

        [NotNull]
        private TextEditorInputModeTextEventArgs CreateTextEventArgs([NotNull] string text)
        {
            // When the mode is not installed, a fallback context is built for this mode, so event
            // arguments always carry a context.
            return new TextEditorInputModeTextEventArgs(
                inputModeContext ?? SimpleInputModeContext.Create(this, SimpleInputModeContext.EmptyParent, Lookups.Empty),
                text);
        }

        protected virtual void OnConcurrencyControllerActivated()
        {
        }

        /// <summary>
        /// Ends a running edit through SetEditing(false), which runs CancelEditing and raises
        /// EditingCanceled but not OnCanceled, then releases the mutex if the controller still
        /// holds it.
        /// </summary>
        protected virtual void OnConcurrencyControllerDeactivated()
        {
            if (Editing)
            {
                SetEditing(false);
            }

            if (controller != null && controller.HasMutex())
            {
                controller.ReleaseMutex();
            }
        }

        protected virtual void OnStopped()
        {
        }

        protected virtual void OnCanceled()
        {
        }

        /// <summary>
        /// Occurs when the edited text has been committed.
        /// </summary>
        public event EventHandler<TextEditorInputModeTextEventArgs> EditingCommitted;

        /// <summary>
        /// Occurs when editing has been canceled.
        /// </summary>
        public event EventHandler<TextEditorInputModeTextEventArgs> EditingCanceled;

        /// <summary>
        /// Occurs when editing has started.
        /// </summary>
        public event EventHandler<TextEditorInputModeTextEventArgs> EditingStarted;

        /// <summary>
        /// Initializes a new instance of the <see langword="TextEditorInputMode"/> class.
        /// </summary>
        public TextEditorInputMode()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see langword="TextEditorInputMode"/> class
        /// using the specified text box as the editor.
        /// </summary>
        public TextEditorInputMode([NotNull] TextBox textBox)
        {
            // Defaults are assigned through the properties; Editing is still false here, so no
            // layout is triggered.
            Location = new MutablePoint(100, 100);
            Anchor = new MutablePoint(0, 0);
            // Stored in a field so the same delegate can later be removed from ViewportChanged.
            viewportChangedHandler = viewport_Changed;
            // With no text box given, the TextBox getter creates one lazily through CreateTextBox.
            if (textBox != null)
            {
                // The setter only attaches the TextChanged hook; the key and focus handlers are
                // wired in CreateTextBox, so a supplied text box only receives the layout updates.
                TextBox = textBox;
            }

            // Ctrl+Enter inserts a line break. Each recognizer casts the event arguments to
            // KeyEventArgs, so all three expect key events.
            AddLineBreakRecognizer = (sender, args) =>
                ((KeyEventArgs) args).Key == Key.Enter && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
            // Enter without Ctrl commits; other modifiers such as Shift are not checked, so
            // Shift+Enter also commits.
            StopRecognizer = (sender, args) =>
                ((KeyEventArgs) args).Key == Key.Enter && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.None;
            // Escape cancels the edit.
            CancelRecognizer = (sender, args) => ((KeyEventArgs) args).Key == Key.Escape;
            ViewportAdjustment = ViewportAdjustment.ScrollViewport;
            // SafeMargin is in view units; the layout code divides it by the zoom when comparing
            // world bounds.
            SafeMargin = new InsetsD(20);
        }

        /// <summary>
        /// Determines whether the editor should commit the edit upon focus loss.
        /// </summary>
        /// <remarks>
        /// <para>Normally, losing focus cancels the current edit.</para>
        /// <para>The default is <see langword="false" />, i.e. does not commit.</para>
        /// </remarks>
        [DefaultValue(false)]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public bool AutoCommitOnFocusLost
        {
            get => autoCommitOnFocusLost;
            set => autoCommitOnFocusLost = value;
        }

        /// <summary>
        /// Determines whether the canvas regains the focus when the editor is closed by a key.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [DefaultValue(true)]
        public bool AutoFocusCanvasOnEditorClosed
        {
            get => autoFocusCanvasOnEditorClosed;
            set => autoFocusCanvasOnEditorClosed = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="TextEditorInputMode"/> is to
        /// start editing upon installation.
        /// </summary>
        [DefaultValue(false)]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public bool AutoStartEditing
        {
            get => autoStartEditing;
            set => autoStartEditing = value;
        }

        /// <summary>
        /// Gets or sets the recognizer for key presses that insert a line break.
        /// </summary>
        [NotNull]
        public EventRecognizer AddLineBreakRecognizer
        {
            get => addLineBreakRecognizer;
            set => addLineBreakRecognizer = value;
        }

        /// <summary>
        /// Gets or sets the recognizer for key presses that cancel editing.
        /// </summary>
        [NotNull]
        public EventRecognizer CancelRecognizer
        {
            get => cancelRecognizer;
            set => cancelRecognizer = value;
        }

        /// <summary>
        /// Gets or sets the recognizer for key presses that commit the edit.
        /// </summary>
        [NotNull]
        public EventRecognizer StopRecognizer
        {
            get => stopRecognizer;
            set => stopRecognizer = value;
        }

        /// <summary>
        /// Creates the text box that is used as the editor if none has been set.
        /// </summary>
        [NotNull]
        protected virtual TextBox CreateTextBox()
        {
            // AcceptsReturn is set, but the preview key handler sees Enter first and marks it
            // handled, so line breaks only come from the line-break recognizer.
            TextBox newTextBox = new TextBox();
            newTextBox.SetResourceReference(FrameworkElement.StyleProperty, TextBoxStyleKey);
            newTextBox.AcceptsReturn = true;
            newTextBox.AcceptsTab = true;
            // Text does not wrap, so the natural width measured in UpdateTextBoxSize grows with
            // the longest line.
            newTextBox.TextWrapping = TextWrapping.NoWrap;
            // Registered for the tunnelling preview event so the recognizers run before the text
            // box handles the key itself.
            newTextBox.AddHandler(Keyboard.PreviewKeyDownEvent, new RoutedEventHandler(OnTextBoxPreviewKeyDown));
            newTextBox.LostKeyboardFocus += OnTextBoxLostKeyboardFocus;
            return newTextBox;
        }

        /// <summary>
        /// Reacts only while editing. With AutoCommitOnFocusLost the edit is committed through
        /// TryStop, otherwise it is canceled.
        /// </summary>
        private void OnTextBoxLostKeyboardFocus(object sender, EventArgs e)
        {
            if (Editing)
            {
                if (autoCommitOnFocusLost)
                {
                    if (!TryStop())
                    {
                        Cancel();
                    }
                }
                else
                {
                    Cancel();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the editor is currently shown.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public bool Editing
        {
            get => isEditing;
            set
            {
                // Setting the same value does nothing. Setting false cancels the edit
                // (EditingCanceled, then OnCanceled) instead of committing; TryStop commits.
                if (isEditing != value)
                {
                    SetEditing(value);
                    if (!value)
                    {
                        OnCanceled();
                    }
                }
            }
        }

        /// <summary>
        /// Starting requires a controller that can currently grant the mutex; otherwise a plain
        /// Exception is thrown before any state changes.
        /// </summary>
        private void SetEditing(bool editing)
        {
            if (editing)
            {
                if (controller == null || !controller.CanRequestMutex())
                {
                    throw new Exception("Cannot acquire mutex!");
                }
            }

            // The flag is set before the work is done, so the layout code and handlers reached
            // from StartEditing already see Editing as true. If that work throws, the flag is
            // reverted and the exception is passed on.
            isEditing = editing;
            try
            {
                if (editing)
                {
                    StartEditing();
                }
                else
                {
                    CancelEditing();
                }
            }
            catch (Exception)
            {
                isEditing = !editing;
                throw;
            }
        }

        /// <summary>
        /// Reads the text before the editor is removed, releases the mutex, and only then raises
        /// EditingCanceled with that text, using an empty string when Text is null.
        /// </summary>
        protected virtual void CancelEditing()
        {
            string text = TextBox.Text ?? string.Empty;
            RemoveEditor();
            if (controller != null)
            {
                controller.ReleaseMutex();
            }

            OnEditingCanceled(CreateTextEventArgs(text));
        }

        protected virtual void OnEditingCanceled([NotNull] TextEditorInputModeTextEventArgs args)
        {
            EditingCanceled?.Invoke(this, args);
        }

        /// <summary>
        /// Safe to call repeatedly, because the handle is cleared after removal.
        /// </summary>
        protected virtual void RemoveEditor()
        {
            if (editorCanvasObject != null)
            {
                editorCanvasObject.Remove();
                editorCanvasObject = null;
            }
        }

        /// <summary>
        /// Takes the mutex first, resets the undo history, and raises EditingStarted before the
        /// editor is shown so handlers can still change the text. The sizing here uses the current
        /// layout; the final placement, scrolling and focus follow once the canvas has updated, in
        /// InstallEditor.
        /// </summary>
        protected virtual void StartEditing()
        {
            controller.RequestMutex();
            CheckForClearedUndoStack();
            OnEditingStarted(CreateTextEventArgs(TextBox.Text ?? string.Empty));
            InstallEditor();
            UpdateTextBoxSize();
            UpdateTextBoxPositionAndSize();
        }

        /// <summary>
        /// Scrolls the canvas so that the editor is visible.
        /// </summary>
        protected virtual void EnsureEditorVisible()
        {
            // Only scrolls in ScrollViewport mode and while installed.
            if (ViewportAdjustment != ViewportAdjustment.ScrollViewport || Canvas == null)
            {
                return;
            }

            double width = TextBox.ActualWidth;
            double height = TextBox.ActualHeight;
            Transform transform = TextBox.RenderTransform;
            // Without a render transform the bounds follow directly from Location and Anchor, with
            // a minimum width of 100. Example: Location (200, 50), Anchor (0.5, 1), width 60
            // raised to 100, height 20, giving a rectangle at (150, 30) of size 100×20.
            if (transform == null || object.Equals(transform, Transform.Identity))
            {
                width = Math.Max(100, width);
                RectD bounds = new RectD(Location.X - Anchor.X * width, Location.Y - Anchor.Y * height, width, height);
                // The margin is SafeMargin combined with the canvas content margins through
                // CreateUnion.
                Canvas.EnsureVisible(bounds, SafeMargin.CreateUnion(Canvas.ContentMargins));
                return;
            }

            // Otherwise the local box is widened to 100 and the extra width is split according to
            // Anchor.X. Example: width 60 and Anchor.X 0.5 give an extra 40, so local x runs from
            // -20 to 80; the four corners are then mapped to world coordinates by the render
            // transform.
            double extraWidth = Math.Max(0, 100 - width);
            PointD[] corners =
            {
                (PointD) transform.Transform((Point) new PointD(-extraWidth * Anchor.X, 0)),
                (PointD) transform.Transform((Point) new PointD(-extraWidth * Anchor.X, height)),
                (PointD) transform.Transform((Point) new PointD(width + extraWidth * (1 - Anchor.X), 0)),
                (PointD) transform.Transform((Point) new PointD(width + extraWidth * (1 - Anchor.X), height))
            };
            Canvas.EnsureVisible(corners, SafeMargin.CreateUnion(Canvas.ContentMargins));
        }

        protected virtual void OnEditingStarted([NotNull] TextEditorInputModeTextEventArgs args)
        {
            EditingStarted?.Invoke(this, args);
        }

        private void OnTextBoxPreviewKeyDown(object sender, RoutedEventArgs e)
        {
            // Stop is tested first, then line break, then cancel; with the default recognizers
            // Ctrl decides between stop and line break, so they never both match.
            KeyEventArgs keyEventArgs = (KeyEventArgs) e;
            if (StopRecognizer(sender, e))
            {
                // The key is marked handled even without a canvas, but committing and restoring
                // focus only happen while installed.
                keyEventArgs.Handled = true;
                if (Canvas != null)
                {
                    TryStop();
                    RestoreCanvasFocus();
                }
            }
            else if (AddLineBreakRecognizer(sender, e))
            {
                keyEventArgs.Handled = true;
                TextBox source = (TextBox) e.Source;
                string text = source.Text;
                // Removes the selection and then inserts "\n" at the caret. Example without a
                // selection: "ab|cd" with caret 2 becomes "ab\ncd" with caret 3. The new caret
                // index is computed before Text is replaced and restored afterwards, because the
                // assignment replaces the content the caret pointed into.
                text = text.Remove(source.SelectionStart, source.SelectionLength).Insert(source.CaretIndex, "\n");
                int caretIndex = source.CaretIndex + 1;
                source.Text = text;
                source.CaretIndex = caretIndex;
            }
            else if (CancelRecognizer(sender, e) && Canvas != null)
            {
                // Without a canvas the Escape key is left unhandled and reaches the text box.
                keyEventArgs.Handled = true;
                Cancel();
                RestoreCanvasFocus();
            }
        }

        /// <summary>
        /// Returns focus to the canvas only when this is enabled and the canvas had focus when
        /// editing began; any exception from focusing is swallowed.
        /// </summary>
        private void RestoreCanvasFocus()
        {
            if (autoFocusCanvasOnEditorClosed && canvasHadFocus && Canvas != null)
            {
                try
                {
                    ((UIElement) Canvas.GetFocusTarget()).Focus();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Clears the text of the editor.
        /// </summary>
        public virtual void ClearText()
        {
            // Uses the field, so it does not create a text box when none exists yet.
            if (textBox != null)
            {
                textBox.Clear();
            }
        }

        /// <summary>
        /// Releases the mutex before raising EditingCommitted; the editor is still on the canvas
        /// while handlers run and is removed afterwards.
        /// </summary>
        protected virtual void CommitEditing()
        {
            if (controller != null)
            {
                controller.ReleaseMutex();
            }

            OnEditingCommitted(CreateTextEventArgs(TextBox.Text ?? string.Empty));
            RemoveEditor();
        }

        protected virtual void OnEditingCommitted([NotNull] TextEditorInputModeTextEventArgs args)
        {
            EditingCommitted?.Invoke(this, args);
        }

        /// <summary>
        /// Commits a running edit and stops this mode.
        /// </summary>
        public virtual bool TryStop()
        {
            // While editing, commits and clears the flag directly rather than through SetEditing,
            // so CancelEditing does not run and EditingCanceled is not raised. When not editing,
            // it succeeds if there is no controller or the controller holds the mutex, and returns
            // false otherwise.
            if (Editing)
            {
                CommitEditing();
                isEditing = false;
                OnStopped();
                return true;
            }

            if (controller == null || controller.HasMutex())
            {
                OnStopped();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets or sets the point the editor is placed at, in world coordinates.
        /// </summary>
        /// <remarks>
        /// The default location is (100, 100).
        /// </remarks>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [NotNull]
        public IPoint Location
        {
            get => location;
            set
            {
                // Stores the reference; changing a MutablePoint in place only takes effect on the
                // next layout update.
                location = value;
                if (Editing)
                {
                    UpdateTextBoxPositionAndSize();
                }
            }
        }

        /// <summary>
        /// Gets or sets the up direction of the editor.
        /// </summary>
        /// <remarks>
        /// The default is (0, -1).
        /// </remarks>
        [NotNull]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public IPoint UpVector
        {
            get => upVector;
            set
            {
                upVector = value;
                if (Editing)
                {
                    UpdateTextBoxPositionAndSize();
                }
            }
        }

        /// <summary>
        /// Gets or sets the point of the editor, relative to its size, that is placed at <see cref="Location"/>.
        /// </summary>
        /// <remarks>
        /// The default anchor is (0, 0).
        /// </remarks>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [NotNull]
        public IPoint Anchor
        {
            get => anchor;
            set
            {
                anchor = value;
                if (Editing)
                {
                    UpdateTextBoxPositionAndSize();
                }
            }
        }

        /// <summary>
        /// Gets or sets the text box that is used as the editor.
        /// </summary>
        /// <value>
        /// The text box. Defaults to a textbox with <see cref="TextBoxStyleKey"/> as its style
        /// resource.
        /// </value>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [NotNull]
        public TextBox TextBox
        {
            get
            {
                // Lazy creation goes through the setter so the TextChanged hook is attached to the
                // generated box as well.
                if (textBox == null)
                {
                    TextBox = CreateTextBox();
                }

                return textBox;
            }
            set
            {
                // Moves the TextChanged subscription from the old box to the new one; the box on
                // the canvas is not swapped here.
                if (textBox != null)
                {
                    textBox.TextChanged -= textBox_TextChanged;
                }

                textBox = value;
                if (textBox != null)
                {
                    textBox.TextChanged += textBox_TextChanged;
                }
            }
        }

        /// <summary>
        /// Installs this mode into the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="concurrencyController">The controller that manages the mutex.</param>
        public virtual void Install(IInputModeContext context, ConcurrencyController concurrencyController)
        {
            // The context must be stored first, because Canvas is derived from it and is
            // dereferenced immediately. The controller is attached after the canvas hooks, and
            // AutoStartEditing then throws if the mutex cannot be requested.
            inputModeContext = context;
            Canvas.ZoomChanged += viewport_ZoomChanged;
            Canvas.ViewportChanged += viewportChangedHandler;
            Controller = concurrencyController;
            if (autoStartEditing)
            {
                SetEditing(true);
            }
        }

        protected virtual void InstallEditor()
        {
            // Focus state is read before the text box is added and focused; RestoreCanvasFocus
            // depends on it.
            canvasHadFocus = Canvas.IsKeyboardFocusWithin || Canvas.IsKeyboardFocused;
            CanvasControl canvas = Canvas;
            editorCanvasObject = canvas.InputModeGroup.AddChild(TextBox, CanvasObjectDescriptors.Visual);
            RoutedEventHandler measurementEventHandler = null;
            // One-shot handler: the text box size is only reliable after the canvas has rendered
            // it. The handler unsubscribes itself first and does nothing if the mode was
            // uninstalled in the meantime; otherwise it sizes, places and scrolls the editor,
            // selects all text and gives it keyboard focus. A SecurityException along the way is
            // ignored.
            measurementEventHandler = (sender, args) =>
            {
                canvas.UpdatedVisual -= measurementEventHandler;
                if (InputModeContext == null)
                {
                    return;
                }

                try
                {
                    UpdateTextBoxSize();
                    UpdateTextBoxPositionAndSize();
                    EnsureEditorVisible();
                    TextBox.CaretIndex = TextBox.Text.Length;
                    TextBox.SelectAll();
                    TextBox.Focus();
                    Keyboard.Focus(TextBox);
                }
                catch (SecurityException)
                {
                }
            };
            canvas.UpdatedVisual += measurementEventHandler;
            // Invalidating the new canvas object triggers the canvas update that raises
            // UpdatedVisual for the handler above.
            editorCanvasObject.Invalidate();
        }

        /// <summary>
        /// Switching IsUndoEnabled off clears a WPF text box's undo stack, so undo cannot return to
        /// text from an earlier edit. Afterwards the property is restored: a previous local value
        /// is written back, otherwise the local value is cleared so styles and defaults apply
        /// again.
        /// </summary>
        private void CheckForClearedUndoStack()
        {
            bool IsUndoEnabledIsSet = false;
            LocalValueEnumerator lve = TextBox.GetLocalValueEnumerator();
            while (lve.MoveNext())
            {
                if (lve.Current.Property == TextBox.IsUndoEnabledProperty)
                {
                    IsUndoEnabledIsSet = true;
                    break;
                }
            }

            bool isUndoEnabled = TextBox.IsUndoEnabled;
            TextBox.IsUndoEnabled = false;
            if (IsUndoEnabledIsSet)
            {
                TextBox.IsUndoEnabled = isUndoEnabled;
            }
            else
            {
                TextBox.ClearValue(TextBox.IsUndoEnabledProperty);
            }
        }

        /// <summary>
        /// Uses the last layout size of the text box, unlike UpdateTextBoxSize, which measures it
        /// first.
        /// </summary>
        protected virtual void UpdateTextBoxPositionAndSize()
        {
            double width = TextBox.ActualWidth;
            double height = TextBox.ActualHeight;
            SetTransform(width, height);
        }

        /// <summary>
        /// Builds the transform in order: anchor offset, orientation (rotation or inverse
        /// projection), optional zoom correction, translation to Location, then viewport
        /// correction. Because a TransformGroup applies its children in order, the anchor point
        /// ends up exactly at Location before any viewport shift.
        /// </summary>
        private void SetTransform(double width, double height)
        {
            double x = Location.X;
            double y = Location.Y;

            TransformGroup transform = new TransformGroup();
            double editorZoom;
            bool scale = TryGetEditorZoom(new SizeD(width, height), out editorZoom);
            bool rotate = !ShowInViewCoordinates(new SizeD(width, height));
            double zoom = Canvas.Zoom;

            // Arranges the text box and records its canvas dimension at the size the transform was
            // built for.
            TextBox.Arrange(new Rect(0, 0, width, height));
            CanvasControl.SetDimension(TextBox, new Rect(0, 0, width, height));

            // Rotation that turns the editor's local up direction (0, -1) onto UpVector. Example:
            // UpVector (1, 0) gives π/2 + 0, i.e. 90°, which maps local (0, -1) to (1, 0).
            double angle = Math.PI / 2 + Math.Atan2(upVector.Y, upVector.X);
            // Right-hand direction for the text, perpendicular to UpVector; (0, -1) yields (1, 0).
            PointD right = new PointD(-UpVector.Y, UpVector.X);
            // If that direction points to negative x after the canvas mapping, the text would read
            // upside down, so with AutoFlip the anchor offset is mirrored and another 180° is
            // added. Example with Anchor (0, 0): corner (0, 0) moves to (-w, -h) and the half turn
            // maps it to (w, h), while (w, h) moves to (0, 0), so the box again covers 0..w × 0..h
            // with the anchor at Location.
            if ((Canvas.WorldToIntermediateCoordinates(right) - Canvas.WorldToIntermediateCoordinates(PointD.Origin)).X < 0 && AutoFlip)
            {
                transform.Children.Add(new TranslateTransform(-width + Anchor.X * width, -height + Anchor.Y * height));
                if (rotate)
                {
                    transform.Children.Add(new RotateTransform(180 + angle * 180 / Math.PI, 0, 0));
                }
                else
                {
                    // When the editor is not rotated, the inverse of the canvas projection is
                    // applied instead, cancelling the projection for the editor.
                    transform.Children.Add((Transform) Canvas.Projection.Inverse);
                }
            }
            else
            {
                transform.Children.Add(new TranslateTransform(-Anchor.X * width, -Anchor.Y * height));
                if (rotate)
                {
                    transform.Children.Add(new RotateTransform(angle * 180 / Math.PI, 0, 0));
                }
                else
                {
                    transform.Children.Add((Transform) Canvas.Projection.Inverse);
                }
            }

            if (scale)
            {
                // The scale is divided by the canvas zoom so that the on-screen scale equals
                // editorZoom. Example: canvas zoom 5 and a maximum of 3 give a scale of 0.6, so 5
                // × 0.6 = 3.
                transform.Children.Add(new ScaleTransform(editorZoom / zoom, editorZoom / zoom));
            }

            transform.Children.Add(new TranslateTransform(x, y));

            // The viewport correction is appended before Freeze, because a frozen group cannot be
            // changed.
            AdjustTransformToViewport(width, height, transform);
            transform.Freeze();
            TextBox.RenderTransform = transform;
        }

        /// <summary>
        /// Moves the editor so that it lies within the visible area of the canvas.
        /// </summary>
        private void AdjustTransformToViewport(
            double width,
            double height,
            TransformGroup transform)
        {
            // In ScrollViewport mode without a projection, the viewport is shifted by the opposite
            // of the required move and passed to the viewport limiter. If the limiter alters it,
            // the canvas cannot scroll that far, so the editor is moved inside the limited
            // viewport instead.
            RectD viewport = Canvas.Viewport;
            bool viewportWasMoved = false;
            if (ViewportAdjustment == ViewportAdjustment.ScrollViewport && !Canvas.HasProjection())
            {
                RectD bounds = new RectD(transform.TransformBounds(new Rect(0, 0, width, height)));
                // SafeMargin is divided by the zoom to turn view units into world units.
                bounds = bounds.GetEnlarged(SafeMargin / Canvas.Zoom);
                PointD changed = GetRequiredMove(bounds, Canvas.Viewport);
                RectD check = Canvas.Viewport.GetTranslated(new PointD(-changed.X, -changed.Y));
                RectD scrollable = Canvas.ViewportLimiter.LimitViewport(
                    Canvas,
                    check,
                    false);
                if (scrollable != check)
                {
                    viewport = scrollable;
                    viewportWasMoved = true;
                }
            }

            // Runs in MoveEditor mode or as the fallback above; the editor itself is shifted by
            // adding one more translation.
            if ((ViewportAdjustment == ViewportAdjustment.MoveEditor || viewportWasMoved) &&
                !object.Equals(transform, Transform.Identity))
            {
                if (!Canvas.HasProjection())
                {
                    RectD labelBounds = new RectD(
                        transform.TransformBounds(new Rect(0, 0, width, height)));
                    labelBounds = labelBounds.GetEnlarged(SafeMargin / Canvas.Zoom);
                    PointD move = GetRequiredMove(labelBounds, viewport);
                    transform.Children.Add(new TranslateTransform(move.X, move.Y));
                    return;
                }

                // With a projection, the comparison is done in view coordinates: the four
                // transformed corners are collected into a bounding rectangle and checked against
                // the control's inner area reduced by SafeMargin.
                RectD view = RectD.Empty
                             + Canvas.ToViewCoordinates((PointD) transform.Transform(new Point(0, 0)))
                             + Canvas.ToViewCoordinates((PointD) transform.Transform(new Point(width, 0)))
                             + Canvas.ToViewCoordinates((PointD) transform.Transform(new Point(0, height)))
                             + Canvas.ToViewCoordinates((PointD) transform.Transform(new Point(width, height)));
                RectD control = new RectD(
                    0,
                    0,
                    Canvas.GetInnerWidth(),
                    Canvas.GetInnerHeight());
                control = control.GetReduced(SafeMargin);
                double left = 0;
                double top = 0;
                if (control.MaxX < view.MaxX)
                {
                    left = control.MaxX - view.MaxX;
                }

                // The left and top checks come after the right and bottom checks, so they win when
                // the editor is larger than the area. Example: area 20..480 and editor 470..520
                // give left = 480 − 520 = −40.
                if (control.MinX > view.MinX)
                {
                    left = control.MinX - view.MinX;
                }

                if (control.MaxY < view.MaxY)
                {
                    top = control.MaxY - view.MaxY;
                }

                if (control.MinY > view.MinY)
                {
                    top = control.MinY - view.MinY;
                }

                // The view-space shift is turned into a world delta by mapping it and the origin
                // and subtracting, so only the direction and length carry over.
                PointD worldMove = Canvas.ToWorldCoordinates(new PointD(left, top)) -
                                   Canvas.ToWorldCoordinates(PointD.Origin);
                transform.Children.Add(new TranslateTransform(worldMove.X, worldMove.Y));
            }
        }

        /// <summary>
        /// Per-axis shift that brings the editor bounds inside the canvas bounds; when the editor
        /// is too large, the left or top edge is aligned. Example: editor x 90..130 and canvas
        /// 0..100 give a move of −30.
        /// </summary>
        private static PointD GetRequiredMove(RectD editorBounds, RectD canvasBounds)
        {
            double moveX = 0;
            double moveY = 0;
            // move window into visible area
            if (editorBounds.MinX < canvasBounds.MinX)
            {
                moveX = canvasBounds.MinX - editorBounds.MinX;
            }
            else if (editorBounds.MaxX > canvasBounds.MaxX)
            {
                moveX = canvasBounds.MaxX - editorBounds.MaxX;
            }

            if (editorBounds.MinY < canvasBounds.MinY)
            {
                moveY = canvasBounds.MinY - editorBounds.MinY;
            }
            else if (editorBounds.MaxY > canvasBounds.MaxY)
            {
                moveY = canvasBounds.MaxY - editorBounds.MaxY;
            }

            return new PointD(moveX, moveY);
        }

        private bool TryGetEditorZoom(SizeD size, out double editorZoom)
        {
            // In view-coordinate mode the scale is fixed at 1; otherwise the canvas zoom is
            // clamped to the editor's allowed range.
            if (ShowInViewCoordinates(size))
            {
                editorZoom = 1;
                return true;
            }

            double zoom = Canvas.Zoom;
            double maximumZoom = GetMaximumEditorZoom(size);
            if (zoom > maximumZoom)
            {
                editorZoom = maximumZoom;
                return true;
            }

            double minimumZoom = GetMinimumEditorZoom(size);
            if (zoom < minimumZoom)
            {
                editorZoom = minimumZoom;
                return true;
            }

            // Returning false means the zoom is already in range and SetTransform adds no scale.
            editorZoom = 0;
            return false;
        }

        /// <summary>
        /// Determines whether the editor is shown unrotated at its view size.
        /// </summary>
        protected virtual bool ShowInViewCoordinates(SizeD desiredSize)
        {
            return false;
        }

        /// <summary>
        /// Gets the smallest zoom at which the editor is displayed.
        /// </summary>
        protected virtual double GetMinimumEditorZoom(SizeD desiredSize)
        {
            // Keeps the text at least about 8 units tall on screen. Example: a font size of 12
            // gives max(0.1, 0.667) = 0.667.
            return Math.Max(0.1, 8 / textBox.FontSize);
        }

        /// <summary>
        /// Gets the largest zoom at which the editor is displayed.
        /// </summary>
        protected virtual double GetMaximumEditorZoom(SizeD desiredSize)
        {
            // Returns 3 without a canvas. When the canvas zoom exceeds 1, the maximum is also
            // capped by the canvas width plus height divided by the text size. Example: an inner
            // size of 800×600 gives 1400, and text of 500×20 gives min(3, 2.8, 70) = 2.8.
            if (Canvas == null)
            {
                return 3;
            }

            double textWidth = desiredSize.Width;
            double textHeight = desiredSize.Height;
            double zoom = Canvas.Zoom;
            SizeD innerSize = Canvas.InnerSize;
            double canvasSize = innerSize.Width + innerSize.Height;
            if (zoom > 1)
            {
                return Math.Min(3, Math.Min(canvasSize / textWidth, canvasSize / textHeight));
            }

            return 3.0;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the editor is turned by 180 degrees
        /// when its text would otherwise read upside down.
        /// </summary>
        public bool AutoFlip
        {
            get => autoFlip;
            set
            {
                autoFlip = value;
                if (Editing)
                {
                    UpdateTextBoxPositionAndSize();
                }
            }
        }

        /// <summary>
        /// A zoom change alters the effective scale, so the editor is measured again as well as
        /// placed.
        /// </summary>
        private void viewport_ZoomChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Editing)
            {
                UpdateTextBoxSize();
                UpdateTextBoxPositionAndSize();
            }
        }

        /// <summary>
        /// New text can change the natural size, so the editor is measured again and then placed.
        /// </summary>
        private void textBox_TextChanged(object sender, EventArgs e)
        {
            if (Editing)
            {
                UpdateTextBoxSize();
                UpdateTextBoxPositionAndSize();
            }
        }

        /// <summary>
        /// Measures the <see cref="TextBox"/> and updates its transform to the measured size.
        /// </summary>
        protected virtual void UpdateTextBoxSize()
        {
            // Forces a fresh layout, then measures with unlimited space to get the natural,
            // non-wrapped size. Each side is raised to at least 10 so empty text still produces a
            // visible, non-zero box.
            TextBox.InvalidateMeasure();
            TextBox.UpdateLayout();
            TextBox.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Size size = TextBox.DesiredSize;
            size.Width = Math.Max(size.Width, 10);
            size.Height = Math.Max(size.Height, 10);

            SetTransform(size.Width, size.Height);
            TextBox.UpdateLayout();
        }

        /// <summary>
        /// Cancels editing.
        /// </summary>
        public virtual void Cancel()
        {
            // Does not end the edit itself: it turns the controller off and on again and relies on
            // the controller to report that change through ActiveChanged. When the controller is
            // already disabled, nothing happens.
            if (Controller.Enabled)
            {
                Controller.Enabled = false;
                Controller.Enabled = true;
                OnCanceled();
            }
        }

        /// <summary>
        /// Uninstalls this mode from the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public virtual void Uninstall(IInputModeContext context)
        {
            // Clearing the controller first disables and unsubscribes it; the canvas hooks are
            // then removed with the same delegates that Install added.
            Controller = null;
            Canvas.ZoomChanged -= viewport_ZoomChanged;
            Canvas.ViewportChanged -= viewportChangedHandler;
            bool textBoxParentIsCanvas;
            try
            {
                textBoxParentIsCanvas = textBox != null && ReferenceEquals(textBox.Parent, Canvas);
            }
            catch (SecurityException)
            {
                // If reading the parent throws a SecurityException, the text box is assumed to be
                // on the canvas and removal is attempted.
                textBoxParentIsCanvas = true;
            }

            if (textBox != null && textBoxParentIsCanvas)
            {
                RemoveEditor();
            }

            // Cleared last, because Canvas is needed above; this also makes a pending
            // UpdatedVisual handler from InstallEditor return without doing anything.
            inputModeContext = null;
        }

        /// <summary>
        /// A viewport change only moves the editor; its measured size stays as it is.
        /// </summary>
        private void viewport_Changed(object sender, PropertyChangedEventArgs e)
        {
            if (Editing)
            {
                UpdateTextBoxPositionAndSize();
            }
        }

        /// <summary>
        /// Gets or sets how the view and the editor are adjusted to keep the editor visible.
        /// </summary>
        public ViewportAdjustment ViewportAdjustment
        {
            // Read on every layout pass and by EnsureEditorVisible; changing it does not trigger a
            // layout by itself.
            get => viewportAdjustment;
            set => viewportAdjustment = value;
        }

        /// <summary>
        /// Gets or sets the safe margin from the editor to the canvas bounds.
        /// </summary>
        /// <value>The safe margin.</value>
        /// <remarks>
        /// The default margins is 20.
        /// </remarks>
        public InsetsD SafeMargin
        {
            // Given in view units; the placement code divides it by the zoom for world-space
            // checks, and uses it directly against the control area when there is a projection.
            get => safeMargin;
            set => safeMargin = value;
        }
    }
}
