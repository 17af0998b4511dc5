/*
 * Adapts an Actipro SyntaxEditor and its editor view to the JetBrains ITextControl and
 * IWpfTextControl contracts. The constructor checks its dependencies and defines a child lifetime.
 * It then creates the keyboard and mouse signals and binds the options model to editor properties.
 * Under a read lock it builds the coordinate, scrolling, window, caret and selection helpers and
 * the error stripe. Last, it registers itself in the view, applies preferences and follows the
 * code font. Event hooks and subscriptions are tied to that lifetime, so CloseTextControl unhooks
 * them. The coordinate conversions fall back to element or screen centres when WPF transforms
 * fail, and they log the visual tree.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ActiproSoftware.Text;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Margins;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.changes;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Fonts;
using JetBrains.Application.UI.CrossFramework;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Standalone.TextControl.TextControl.Actions;
using JetBrains.Standalone.TextControl.TextControl.Internal;
using JetBrains.Standalone.TextControl.TextControl.Services.HighlightCurrentLine;
using JetBrains.TextControl;
using JetBrains.TextControl.Coords;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.TextControl.ErrorStripe;
using JetBrains.TextControl.Layout;
using JetBrains.TextControl.Transport;
using JetBrains.UI.ActionSystem.ActionBar;
using JetBrains.UI.Extensions;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.RichText;
using TypedIntrinsics = JetBrains.Util.dataStructures.TypedIntrinsics;
using SizeAndLength = JetBrains.Application.UI.CrossFramework.SizeAndLength;
using JetBrains.TextControl.WinFormsImpl;
using Point = System.Drawing.Point;

namespace JetBrains.Standalone.TextControl.TextControl
{
    /// <summary>
    /// Two visual roots are exposed: VisualElement is the editor view's element, while
    /// IWpfTextControl.Element returns the SyntaxEditor itself.
    /// </summary>
    public class SyntaxEditorTextControl : UserDataHolder, IWpfTextControl
    {
        /// <summary>
        /// This lifetime is nested in the lifetime passed to the constructor. It ends when that
        /// outer lifetime ends or when CloseTextControl terminates it.
        /// </summary>
        private readonly LifetimeDefinition myLifetimeDefinition;
        private readonly SyntaxEditor mySyntaxEditor;
        private readonly IEditorView myEditorView;

        /// <summary>
        /// The language is captured once from the editor's document at construction. Current-line
        /// highlighting later looks up its service on this captured instance.
        /// </summary>
        private readonly ISyntaxLanguage mySyntaxLanguage;

        /// <summary>
        /// This is the JetBrains document taken from the create parameters. The options, by
        /// contrast, act on SyntaxEditor.Document.
        /// </summary>
        private readonly IDocument myDocument;
        private readonly IShellLocks myShellLocks;

        [NotNull]
        private readonly IActionManager myActionManager;

        private readonly ITextControlCoords myCoords;
        private readonly ITextControlCaret myCaret;
        private readonly ITextControlScrolling myScrolling;
        private readonly ITextControlSelection mySelection;
        private readonly SyntaxEditorTextControlWindow myTextControlWindow;
        private readonly ITextControlOptions myOptions;
        /// <summary>
        /// The keyboard signal fires on both KeyDown and KeyUp, with this control as its only
        /// payload, so subscribers cannot tell which key was pressed.
        /// </summary>
        private readonly Signal<EventArgs<ITextControl>> myKeyboard;
        private readonly Signal<TextControlMouseEventArgs> myMouseDown;
        private readonly Signal<TextControlMouseEventArgs> myMouseMove;
        private readonly Signal<TextControlMouseEventArgs> myMouseUp;
        /// <summary>
        /// Unlike the other signals, this one is created without the control's lifetime.
        /// </summary>
        private readonly SimpleSignal myMouseOther = new SimpleSignal("ActiProMouseOther");
        /// <summary>
        /// Starts in the On state and is handed out through the explicit ITextControl property.
        /// </summary>
        private readonly IProperty<ErrorStripeIndicatorState> myErrorStripeIndicatorState = new Property<ErrorStripeIndicatorState>("ErrorStripeIndicatorState", ErrorStripeIndicatorStates.On);

        public SyntaxEditorTextControl(
          [NotNull] Lifetime lifetime,
          [NotNull] IShellLocks shellLocks,
          [NotNull] IActionManager actionManager,
          [NotNull] SyntaxEditor syntaxEditor,
          [NotNull] IEditorView editorView,
          [NotNull] ICreateTextControlParams createParams,
          [NotNull] TextControlPreferences textControlPreferences,
          [NotNull] IActionBarManager actionBarManager,
          [NotNull] ChangeManager changeManager,
          [NotNull] IWindowsHookManager hookman,
          [NotNull] IDocumentMarkupManager documentMarkupManager,
          [NotNull] IMainWindowPopupWindowContext mainWindowPopupWindowContext,
          [NotNull] ITextControlSchemeManager textControlSchemeManager,
          [NotNull] IHighlighterCustomization highlighterCustomization,
          [NotNull] SyntaxEditorTextControlDocumentModel syntaxEditorTextControlDocumentModel,
          [NotNull] FontsManager fontsManager,
          [NotNull] IUIApplication environment)
        {
            // The NotNull attributes are only annotations, so each dependency is checked by hand
            // to fail fast with the parameter's name.
            if (shellLocks == null)
                throw new ArgumentNullException("shellLocks");
            if (actionManager == null)
                throw new ArgumentNullException("actionManager");
            if (syntaxEditor == null)
                throw new ArgumentNullException("syntaxEditor");
            if (editorView == null)
                throw new ArgumentNullException("editorView");
            if (createParams == null)
                throw new ArgumentNullException("createParams");
            if (textControlPreferences == null)
                throw new ArgumentNullException("textControlPreferences");
            if (actionBarManager == null)
                throw new ArgumentNullException("actionBarManager");
            if (changeManager == null)
                throw new ArgumentNullException("changeManager");
            if (hookman == null)
                throw new ArgumentNullException("hookman");
            if (documentMarkupManager == null)
                throw new ArgumentNullException("documentMarkupManager");
            if (mainWindowPopupWindowContext == null)
                throw new ArgumentNullException("mainWindowPopupWindowContext");
            if (textControlSchemeManager == null)
                throw new ArgumentNullException("textControlSchemeManager");
            if (highlighterCustomization == null)
                throw new ArgumentNullException("highlighterCustomization");
            if (syntaxEditorTextControlDocumentModel == null)
                throw new ArgumentNullException("syntaxEditorTextControlDocumentModel");
            if (fontsManager == null)
                throw new ArgumentNullException("fontsManager");
            if (environment == null)
                throw new ArgumentNullException("environment");
            // This must run before anything reads this.Lifetime. The signals, brackets and Advise
            // calls below all read this definition through that property.
            this.myLifetimeDefinition = LifetimeEx.EnsureEverTerminated_FreeThreaded(Lifetime.Define(lifetime, "ActiproSyntaxEditorTextControl", (Action<LifetimeDefinition>) null), "ActiproSyntaxEditorTextControl", false);
            this.myShellLocks = shellLocks;
            this.myActionManager = actionManager;
            this.myShellLocks.LogAssertGuarded();
            this.myDocument = createParams.Document;
            this.mySyntaxEditor = syntaxEditor;
            this.myEditorView = editorView;
            this.mySyntaxLanguage = syntaxEditor.Document.Language;
            this.myKeyboard = new Signal<EventArgs<ITextControl>>(this.Lifetime, "ActiProTextControl::Keyboard");
            this.myMouseDown = new Signal<TextControlMouseEventArgs>(this.Lifetime, "ActiProTextControl::MouseDown");
            this.myMouseMove = new Signal<TextControlMouseEventArgs>(this.Lifetime, "ActiProTextControl::MouseMove");
            this.myMouseUp = new Signal<TextControlMouseEventArgs>(this.Lifetime, "ActiProTextControl::MouseUp");
            // Options are bound before InitPreferemces runs, because that method writes the
            // read-only flag and overrides into myOptions.
            this.myOptions = this.BindTextControlOptions();
            this.InitMouseAndKeyboard();

            // The helpers below receive this control while it is still being built. Creating them
            // under the read lock keeps the document stable while they start up.
            using (this.myShellLocks.UsingReadLock())
            {
                // The same debug info is stored as the Tag of both the view element and the
                // editor. ExtractVisualTree prints a SyntaxEditor's Tag when it logs a failed
                // coordinate conversion.
                var textControlDebugInfo = new TextControlDebugInfo(this.myDocument.Moniker, this.VisualElement);

                this.VisualElement.Tag = textControlDebugInfo;
                this.SyntaxEditor.Tag = textControlDebugInfo;

                IActionBarManagerAvalonEx.AttachPopupMenuToAvalonElement(actionBarManager, this.Lifetime, this.VisualElement, "SyntaxEditorContextMenu", shellLocks);
                this.myCoords = new TextControlCoords(new SyntaxEditorTextControlCoordinateConversion(this));
                this.myScrolling = new SyntaxEditorTextControlScrolling(this, shellLocks);
                this.myTextControlWindow = new SyntaxEditorTextControlWindow(this, shellLocks, createParams.Frame, hookman);
                this.myCaret = new SyntaxEditorTextControlCaret(this, shellLocks);
                this.mySelection = new SyntaxEditorTextControlSelection(this, shellLocks);

                // The error stripe comes after the other helpers, since its document is given this
                // control and uses its services.
                this.InitErrorStripe(documentMarkupManager, changeManager, textControlSchemeManager, highlighterCustomization, mainWindowPopupWindowContext, hookman, environment);
            }

            // Stores this control in the view's property bag under its own type, so code that
            // holds only the view can look it up.
            editorView.Properties.Add(typeof(SyntaxEditorTextControl), this);

            // The read-only value from the create parameters overrides the one
            // BindTextControlOptions copied from the editor document. Through the ReadOnly change
            // handler, it is then pushed back into Document.IsReadOnly.
            this.InitPreferemces(createParams.ReadOnly, textControlPreferences);

            // Font changes are applied on the shell through ExecuteOrQueue, bound to this
            // lifetime. Null new values are skipped by Advise_NewNotNull.
            fontsManager.DefaultCodeFont.Change.Advise_NewNotNull(this.Lifetime, args => shellLocks.ExecuteOrQueue(this.Lifetime, "SetFont", () => args.New.ApplyTo(this.SyntaxEditor)));

            SyntaxEditorTextControlActionExecuter.SetActionExecuter(this);
        }

        /// <summary>
        /// Read-only is kept in sync both ways between the options and the editor document. The
        /// other options flow one way only, from the options into the editor.
        /// </summary>
        private TextControlOptions BindTextControlOptions()
        {
            var options = new TextControlOptions();
            // Zoom starts disabled. The ShowZoomControl preference can override it later through
            // SetOverrideValue.
            options.ZoomControl.Value = (TextControlOverridableValue<bool>)false;
            var isReadOnly = this.SyntaxEditor.Document.IsReadOnly;
            options.ReadOnly.Value = isReadOnly;

            // Writing options.ReadOnly sets the document flag. The handler below copies
            // document-side changes back, so whichever side changes, both end up with the same
            // value.
            options.ReadOnly.Change.Advise_HasNew(this.Lifetime, _ => this.SyntaxEditor.Document.IsReadOnly = options.ReadOnly.Value);

            EventHandler FOnIsReadOnlyChanged = (_, x) => options.ReadOnly.Value = this.SyntaxEditor.Document.IsReadOnly;
            this.Lifetime.AddBracket(() => this.SyntaxEditor.Document.IsReadOnlyChanged += FOnIsReadOnlyChanged,
                                                      () => this.SyntaxEditor.Document.IsReadOnlyChanged -= FOnIsReadOnlyChanged);

            // Effective is the resolved override-or-default value. A value of zero or less is
            // ignored, and the editor keeps its previous tab size. For example, 4 is applied but 0
            // is not.
            options.TabSize.Change.Advise_HasNew(this.Lifetime, args =>
            {
                var newVal = args.New.Effective;
                if (newVal > 0)
                {
                    this.SyntaxEditor.Document.TabSize = newVal;
                }
            });
            // The flags are inverted: UseTabs true makes AutoConvertTabsToSpaces false, and
            // UseTabs false makes typed tabs convert to spaces.
            options.UseTabs.Change.Advise_HasNew(this.Lifetime, args => this.SyntaxEditor.Document.AutoConvertTabsToSpaces = !args.New.Effective);
            // Turning wrapping on both wraps at word boundaries and shows the wrap glyphs. Turning
            // it off sets WordWrapMode.None and hides the glyphs.
            options.WordWrap.Change.Advise_HasNew(this.Lifetime, args =>
            {
                var doWordWrap = args.New.Effective;
                this.SyntaxEditor.AreWordWrapGlyphsVisible = doWordWrap;
                this.SyntaxEditor.WordWrapMode = doWordWrap ? WordWrapMode.Word : WordWrapMode.None;
            });
            options.LineNumbers.Change.Advise_HasNew(this.Lifetime, args => this.SyntaxEditor.IsLineNumberMarginVisible = args.New.Effective);
            options.WhiteSpaces.Change.Advise_HasNew(this.Lifetime, args => this.SyntaxEditor.IsWhitespaceVisible = args.New.Effective);

            // False maps to Hidden rather than Disabled, so the scrollbar is not shown but the
            // content can still scroll.
            options.VerticalScrollbar.Change.Advise_HasNew(this.Lifetime, args => SyntaxEditor.VerticalScrollBarVisibility = args.New.Effective ? ScrollBarVisibility.Visible : ScrollBarVisibility.Hidden);
            options.HorizontalScrollbar.Change.Advise_HasNew(this.Lifetime, args => SyntaxEditor.HorizontalScrollBarVisibility = args.New.Effective ? ScrollBarVisibility.Visible : ScrollBarVisibility.Hidden);

            return options;
        }

        /// <summary>
        /// One handler serves both KeyDown and KeyUp. It fires through the shell's reentrancy
        /// guard, so when TryExecute declines, that key event is not reported to subscribers.
        /// </summary>
        private void InitMouseAndKeyboard()
        {
            KeyEventHandler onKeyboard = (sender, args) => myShellLocks.ReentrancyGuard.TryExecute("ActiProKeyboard", () => myKeyboard.Fire(new EventArgs<ITextControl>(this)));
            this.Lifetime.AddBracket(() => this.VisualElement.KeyDown += onKeyboard, () => this.VisualElement.KeyDown -= onKeyboard);
            this.Lifetime.AddBracket(() => this.VisualElement.KeyUp += onKeyboard, () => this.VisualElement.KeyUp -= onKeyboard);
        }

        /// <summary>
        /// Builds the stripe control and the stripe document, binds the two for this lifetime, and
        /// places the control in the view's error stripe margin if such a margin exists.
        /// </summary>
        private void InitErrorStripe(
          IDocumentMarkupManager documentMarkupManager,
          ChangeManager changeManager,
          ITextControlSchemeManager textControlSchemeManager,
          IHighlighterCustomization highlighterCustomization,
          IMainWindowPopupWindowContext mainWindowPopupWindowContext,
          IWindowsHookManager windowsHookManager, IUIApplication environment)
        {
            var errorStripeControl = new SyntaxEditorErrorStripeControl(this.Lifetime, this.myShellLocks, windowsHookManager, mainWindowPopupWindowContext, environment.Theming);
            var stripeDocument = new SyntaxEditorErrorStripeDocument(this.Lifetime, this, this.myShellLocks, documentMarkupManager, changeManager, textControlSchemeManager, highlighterCustomization);
            stripeDocument.IndicatorState.Value = ErrorStripeIndicatorStates.On;

            ErrorStripeControlEx.BindToDocument(errorStripeControl, this.Lifetime, (IErrorStripeDocument)stripeDocument);

            // The margin is found by its type. If the view has none, the stripe is still created
            // and bound but never shown.
            var errorStripeMargin = myEditorView.Margins.FirstOrDefault(m => m is ActiproEditorViewErrorStripeMargin) as
              ActiproEditorViewErrorStripeMargin;
            if (errorStripeMargin != null)
            {
                errorStripeMargin.VisualElement = errorStripeControl;

                // The margin's parent element is collapsed while there are no document markers and
                // becomes visible once there are. For example, Count 0 gives Collapsed and Count 3
                // gives Visible.
                if (VisualTreeHelper.GetParent(errorStripeMargin) is UIElement marginPanel)
                {
                    stripeDocument.DocumentMarkers.Change.Advise_NewNotNull(myLifetimeDefinition.Lifetime, args => marginPanel.Visibility = args.New != null && args.New.Count > 0 ? Visibility.Visible : Visibility.Collapsed);
                }
            }

            // Forces an initial paint of the stripe instead of waiting for the first marker
            // change.
            errorStripeControl.InvalidateErrorStripe();
        }

        /// <summary>
        /// Preferences feed overrides into the options, and the options' handlers then apply them
        /// to the editor. A null preference counts as false for the display flags but as true for
        /// the scrollbars and the zoom control.
        /// </summary>
        private void InitPreferemces(bool readOnly, TextControlPreferences prefs)
        {
            this.myOptions.ReadOnly.Value = readOnly;
            // This handler uses Advise_HasNew, so a null preference reaches it too and turns
            // current-line highlighting off through GetValueOrDefault.
            prefs.HighlightCurrentLine.Change.Advise_HasNew(this.Lifetime, args => this.mySyntaxLanguage.GetService<ICurrentLineHighlighter>().HighlightCurrentLine = args.New.GetValueOrDefault());
            prefs.WrapLongLines.Change.Advise_NewNotNull(this.Lifetime, args => this.myOptions.WordWrap.SetOverrideValue(args.New.GetValueOrDefault()));
            prefs.ShowLineNumbers.Change.Advise_NewNotNull(this.Lifetime, args => this.myOptions.LineNumbers.SetOverrideValue(args.New.GetValueOrDefault()));
            prefs.ShowWhiteSpaces.Change.Advise_NewNotNull(this.Lifetime, args => this.myOptions.WhiteSpaces.SetOverrideValue(args.New.GetValueOrDefault()));
            prefs.ShowHorizontalScrollbar.Change.Advise_NewNotNull(this.Lifetime, args => this.myOptions.HorizontalScrollbar.SetOverrideValue(args.New.GetValueOrDefault(true)));
            prefs.ShowVerticalScrollbar.Change.Advise_NewNotNull(this.Lifetime, args => this.myOptions.VerticalScrollbar.SetOverrideValue(args.New.GetValueOrDefault(true)));
            prefs.ShowZoomControl.Change.Advise_NewNotNull(this.Lifetime, args => this.myOptions.ZoomControl.SetOverrideValue(args.New.GetValueOrDefault(true)));
        }

        public SyntaxEditor SyntaxEditor
        {
            get { return this.mySyntaxEditor; }
        }

        public IEditorView EditorView
        {
            get { return this.myEditorView; }
        }

        public FrameworkElement VisualElement
        {
            get { return this.myEditorView.VisualElement; }
        }

        /// <summary>
        /// Emulation of input is not supported by this control, and callers get
        /// NotSupportedException.
        /// </summary>
        public void EmulateEnter()
        {
            throw new NotSupportedException();
        }

        public void EmulateAction(string actionid)
        {
            throw new NotSupportedException();
        }

        public void EmulateTyping(char c)
        {
            throw new NotSupportedException();
        }

        public void FillVirtualSpaceUntilCaret()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Batch-update cookies are not supported either, so this call always throws.
        /// </summary>
        public IDisposable GetUpdateCookie(string description)
        {
            throw new NotSupportedException();
        }

        public bool IsPositionInTextView(ITextControlPos position)
        {
            throw new NotSupportedException();
        }

        #region ITextControl

        public ITextControlCaret Caret
        {
            get { return this.myCaret; }
        }

        public ITextControlCoords Coords
        {
            get { return this.myCoords; }
        }

        public Lifetime Lifetime
        {
            get { return this.myLifetimeDefinition.Lifetime; }
        }

        public IDocument Document
        {
            get { return this.myDocument; }
        }

        public ITextControlScrolling Scrolling
        {
            get { return this.myScrolling; }
        }

        public ITextControlSelection Selection
        {
            get { return this.mySelection; }
        }

        public ITextControlWindow Window
        {
            get { return this.myTextControlWindow; }
        }

        public ITextControlOptions Options
        {
            get { return this.myOptions; }
        }

        /// <summary>
        /// A new factory is created on each access rather than cached.
        /// </summary>
        public ITextControlPopupWindowContextFactory PopupWindowContextFactory
        {
            get { return new TextControlPopupWindowContextFactory(this, this.myShellLocks, this.myActionManager); }
        }

        /// <summary>
        /// Reads the options rather than the editor document. The two are kept equal by the
        /// bindings in BindTextControlOptions.
        /// </summary>
        public bool IsReadOnly
        {
            get { return this.myOptions.ReadOnly.Value; }
        }

        IProperty<ErrorStripeIndicatorState> ITextControl.ErrorStripeIndicatorState
        {
            get { return this.myErrorStripeIndicatorState; }
        }

        UIElement IWpfTextControl.Element
        {
            get { return this.mySyntaxEditor; }
        }

        internal Signal<EventArgs<ITextControl>> Keyboard
        {
            get { return myKeyboard; }
        }

        internal Signal<TextControlMouseEventArgs> MouseDown
        {
            get { return myMouseDown; }
        }

        internal Signal<TextControlMouseEventArgs> MouseMove
        {
            get { return myMouseMove; }
        }

        internal Signal<TextControlMouseEventArgs> MouseUp
        {
            get { return myMouseUp; }
        }

        internal ISimpleSignal MouseOther
        {
            get { return myMouseOther; }
        }

        /// <summary>
        /// The input is converted with PointFromScreen, so it is a screen point. Hits on a
        /// character, on a character edge or outside the text rectangle map to that line and
        /// column. Any other hit type, such as one on a margin, falls back to the caret's position.
        /// </summary>
        internal TextControlLineColumn ComponentPointToVisual(System.Windows.Point componentPosition)
        {
            var hit = mySyntaxEditor.HitTest(mySyntaxEditor.PointFromScreen(componentPosition));
            switch (hit.Type)
            {
                case HitTestResultType.Character:
                case HitTestResultType.CharacterEdgeAfter:
                case HitTestResultType.CharacterEdgeBefore:
                case HitTestResultType.OutsideTextRect:
                    return new TextControlLineColumn((TypedIntrinsics.Int32<TextControlLine>)hit.Position.Line, (TypedIntrinsics.Int32<TextControlColumn>)hit.Position.Character);
            }
            return myCaret.Position.Value.ToTextControlLineColumn();
        }

        /// <summary>
        /// Maps a text-area point through the view to screen pixels at 96 DPI. If the transform
        /// throws, the result is the centre of the element's screen bounds. If the editor has no
        /// presentation source, or both attempts fail, it is the primary screen's centre.
        /// </summary>
        internal Point ControlToScreen(System.Windows.Point point)
        {
            if (PresentationSource.FromVisual(mySyntaxEditor) != null)
            {
                try
                {
                    // TransformFromTextArea moves the point from text-area coordinates into the
                    // view's element before PointToScreen is applied.
                    return VisualElement.PointToScreen(myEditorView.TransformFromTextArea(point)).ToWinFormsPoint96();
                }
                catch (InvalidOperationException e)
                {
                    LogInvalidOperationException(e);
                }
                try
                {
                    return VisualElement.GetElementBoundsInScreenPixels().GetCenter().ToWinFormsPoint96();
                }
                catch (InvalidOperationException e)
                {
                    LogInvalidOperationException(e);
                }
            }
            return System.Windows.Forms.Screen.PrimaryScreen.Bounds.GetCenter();
        }

        /// <summary>
        /// Returns coordinates relative to VisualElement, with no text-area transform applied. On
        /// failure it returns the centre of the content bounds.
        /// </summary>
        internal System.Windows.Point ScreenToControl(Point point)
        {
            if (PresentationSource.FromVisual(VisualElement) != null)
            {
                try
                {
                    return VisualElement.PointFromScreen(point.ToAvalonPoint96());
                }
                catch (InvalidOperationException e)
                {
                    LogInvalidOperationException(e);
                    return VisualTreeHelper.GetContentBounds(VisualElement).GetCenter();
                }
            }
            var rect = VisualTreeHelper.GetContentBounds(VisualElement);
            // A detached element can have NaN or infinite content bounds. In that case the origin
            // (0,0) is returned instead of a meaningless centre.
            return rect.IsNanOrInf() ? new System.Windows.Point() : rect.GetCenter();
        }

        /// <summary>
        /// Attaches the visual-tree chains of this editor and of the focused element to the
        /// exception as lazy data, then logs the exception.
        /// </summary>
        private void LogInvalidOperationException(InvalidOperationException invalidOperationException)
        {
            var builder = new StringBuilder();
            builder.AppendFormat("Curent text control: {0}", ExtractVisualTree(mySyntaxEditor));
            builder.AppendLine();
            var focusedElement = System.Windows.Input.Keyboard.FocusedElement as DependencyObject;
            builder.AppendFormat("Focused text control: {0}", ExtractVisualTree(focusedElement));
            builder.AppendLine();
            var advMessage = builder.ToString();

            invalidOperationException.AddData("SyntaxEditorInfo", () => advMessage);
            Logger.LogException(invalidOperationException);
        }

        /// <summary>
        /// Walks from the element up through its visual parents, writing "=&gt; TypeName" for each
        /// one. Every SyntaxEditor on the way also gets its Tag, the debug info set in the
        /// constructor, written in parentheses. A null start gives "null".
        /// </summary>
        private static string ExtractVisualTree(DependencyObject focusedElement)
        {
            if (focusedElement == null)
                return "null";

            var builder = new StringBuilder();
            while (focusedElement != null)
            {
                builder.AppendFormat(@"=> {0}", focusedElement.GetType().Name);
                var el = focusedElement as SyntaxEditor;
                if (el != null)
                {
                    builder.AppendLine("(");
                    builder.Append(el.Tag);
                    builder.AppendLine(")");
                }
                focusedElement = VisualTreeHelper.GetParent(focusedElement);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Terminating the definition removes the key, read-only and other event brackets and ends
        /// all subscriptions made on this lifetime. The outer lifetime passed to the constructor is
        /// not affected.
        /// </summary>
        public void CloseTextControl()
        {
            this.myLifetimeDefinition.Terminate();
        }

        #endregion
    }
}
