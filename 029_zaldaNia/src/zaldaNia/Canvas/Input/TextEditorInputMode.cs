using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using Size = System.Windows.Size;

namespace zaldaNia.Canvas.Input
{
    /// <summary>
    /// This input mode allows in-place editing with a text box.
    /// </summary>
    /// <remarks>
    /// <p>
    /// The text box to be used can be specified by setting the <see cref="TextBox" /> property.
    /// If no text box has been specified, one is created by <see cref="CreateTextBox"/>.
    /// </p>
    /// </remarks>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public class TextEditorInputMode : InputModeBase
    {
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public static readonly ResourceKey TextBoxStyleKey = new ComponentResourceKey(typeof(TextEditorInputMode), "TextBoxStyle"); 

        private TextBox tb;
        private IPoint location;
        private IPoint anchor;
        private readonly PropertyChangedEventHandler viewportChangedHandler;
        private bool editing;
        private bool autoStartEditing;
        private ICanvasObject textBoxCanvasObject;
        private bool canvasHadFocus;

        /// <summary>
        /// Raised after the text has been edited and committed.
        /// </summary>
        public event EventHandler TextEdited;

        /// <summary>
        /// Raised after the editing has been canceled.
        /// </summary>
        public event EventHandler EditingCanceled;

        /// <summary>
        /// Raised when the editing starts.
        /// </summary>
        public event EventHandler EditingStarted;

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public TextEditorInputMode()
            : this(null)
        {
        }

        private bool autoSelectCanvasOnEditorClosed = true;
        private IPoint upVector = new ImmutablePoint(0, -1);
        private bool autoFlipTextBox = true;

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        /// <param name="tb">Initializes the <see cref="TextBox"/> property.</param>
        /// <remarks>
        /// This constructor initializes the location to (100, 100) and the <see cref="Anchor" /> to (0, 0) that is the
        /// upper left corner.
        /// </remarks>
        public TextEditorInputMode(TextBox tb)
        {
            Location = Geometry.Point.Create(100, 100);
            Anchor = Geometry.Point.Create(0, 0);

            // Keeps a single delegate instance so Uninstall can detach exactly the handler that
            // Install attached.
            viewportChangedHandler = ViewportPropertyChanged;
            if (tb != null)
            {
                TextBox = tb;
            }
        }

        /// <summary>
        /// Specifies whether the text is automatically committed as soon as the TextBox loses keyboard focus.
        /// </summary>
        /// <remarks>
        /// When not committing on focus lost, the editing will be stopped with a <see cref="EditingCanceled"/> event. Otherwise,
        /// the editing will be stopped with a <see cref="TextEdited"/> event.
        /// </remarks>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [DefaultValue(false)]
        public bool AutoCommitOnFocusLost { get; set; }

        /// <summary>
        /// Specifies whether the <see cref="CanvasControl"/> gets the focus back when the editor is closed.
        /// </summary>
        /// <remarks>
        /// The focus is only given back if the canvas had the keyboard focus when the editing started.
        /// </remarks>
        [DefaultValue(true)]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public bool AutoSelectCanvasOnEditorClosed
        {
            get { return autoSelectCanvasOnEditorClosed; }
            set { autoSelectCanvasOnEditorClosed = value; }
        }

        [DefaultValue(false)]
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public bool AutoStartEditing
        {
            get { return autoStartEditing; }
            set { autoStartEditing = value; }
        }

        /// <summary>
        /// Factory method to return a new text box.
        /// </summary>
        /// <remarks>
        /// This method is used by the <see cref="TextBox" /> property if no explicit
        /// text box has been specified.
        /// </remarks>
        [NotNull]
        protected virtual TextBox CreateTextBox()
        {
            var tb = new TextBox
            {
                AcceptsReturn = true,
                AcceptsTab = true,
                TextWrapping = TextWrapping.NoWrap
            };
            tb.SetResourceReference(FrameworkElement.StyleProperty, TextBoxStyleKey);
            tb.AddHandler(Keyboard.PreviewKeyDownEvent, new RoutedEventHandler(TextBox_PreviewKeyDown));
            tb.LostKeyboardFocus += TextBox_LostKeyboardFocus;
            return tb;
        }

        /// <summary>
        /// Called when the keyboard focus get changed.
        /// </summary>
        /// <remarks>
        /// Causes stop editing if <see cref="AutoCommitOnFocusLost"/> equals <c>true</c> 
        /// or cancel editing.
        /// </remarks>
        private void TextBox_LostKeyboardFocus(object sender, EventArgs e)
        {
            // Uses the commit result: if AutoCommitOnFocusLost is off, or Stop() returns false,
            // the editing is canceled instead. So losing focus always ends the editing one way or
            // the other.
            if (Editing && (!AutoCommitOnFocusLost || !Stop()))
            {
                Cancel();
            }
        }
        /// <summary>
        /// Gets whether editing mode is enabled.
        /// </summary>
        /// <remarks>
        /// Use methods <see cref="Stop"/> and <see cref="Cancel"/>
        /// to control editing status programmatically.
        /// </remarks>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Editing
        {
            get { return editing; }
            set
            {
                // Setting the current value again does nothing, so no event is raised twice.
                if (editing == value) 
                    return;

                SetEditing(value);
                if (!value)
                {
                    // Only turning editing off raises the base cancel event. This comes on top of
                    // the EditingCanceled event that CancelEditing raises.
                    OnCanceled(CreateEventArgs());
                }
            }
        }

        private void SetEditing(bool editing)
        {
            // Editing can only start once CanStop() allows it. Otherwise the mode throws before
            // any state changes.
            if (editing && !CanStop()) 
                throw new Exception("Cannot acquire mutex!");
            // The flag is set before StartEditing runs, so EditingStarted handlers and the layout
            // calls already see Editing as true.
            this.editing = editing;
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
                // Restores the flag if starting or canceling throws, so Editing stays in step with
                // whether the text box is shown.
                this.editing = !editing;
                throw;
            }
        }

        /// <summary>
        /// Removes the text box from the canvas, releases the ownership and raises the <see cref="EditingCanceled"/> event.
        /// </summary>
        protected virtual void CancelEditing()
        {
            // The text box is removed and ownership released before EditingCanceled is raised, so
            // handlers see the mode already closed.
            RemoveAdorner();
            ReleaseOwnership();
            OnEditingCanceled(CreateEventArgs());
        }

        /// <summary>
        /// Called after the text editing has been canceled.
        /// </summary>
        protected void OnEditingCanceled([NotNull] InputContextEventArgs args)
        {
            if (EditingCanceled != null)
                EditingCanceled(this, args);
        }

        /// <summary>
        /// Removes the text box from the canvas.
        /// </summary>
        protected virtual void RemoveAdorner()
        {
            if (textBoxCanvasObject != null)
            {
                textBoxCanvasObject.Remove();
                textBoxCanvasObject = null;
            }
        }

        /// <summary>
        /// Requests the ownership, raises the <see cref="EditingStarted"/> event and shows the text box on the canvas.
        /// </summary>
        protected virtual void StartEditing()
        {
            // Ownership is taken first. EditingStarted is raised before the text box is added and
            // measured, so handlers can still set the text, Location or Anchor and have them used
            // by the first layout.
            RequestOwnership();
            OnEditingStarted(CreateEventArgs());
            InstallAdorner();
            MeasureTextBox();
            UpdateTextBoxLayout();
        }

        /// <summary>
        /// Called after the editing has started.
        /// </summary>
        protected void OnEditingStarted([NotNull] InputContextEventArgs args)
        {
            if (EditingStarted != null)
                EditingStarted(this, args);
        }

        /// <summary>
        /// Called when key is pressed.
        /// </summary>
        /// <remarks>
        /// If the enter key is being pressed the editing stops without Control key and insert text break with Control key.
        /// Text editing canceled on escape key.
        /// </remarks>
        private void TextBox_PreviewKeyDown(object sender, RoutedEventArgs args)
        {
            var keyArgs = (KeyEventArgs)args;
            if (keyArgs.Key == Key.Return)
            {
                // If Control key is being pressed line break will be here.
                if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
                {
                    // Marking the key handled stops AcceptsReturn from inserting a second break.
                    keyArgs.Handled = true;
                    var textBox = (TextBox) args.Source;
                    // Inserts a line break at the current cursor position.
                    var s = textBox.Text;
                    s = s.Insert(textBox.CaretIndex, "\n");
                    // The caret is saved before Text is replaced, because assigning Text moves the
                    // caret. For example, "ab" with the caret at 1 becomes "a\nb" with the caret
                    // at 2.
                    var cd = textBox.CaretIndex + 1;
                    textBox.Text = s;
                    textBox.CaretIndex = cd;
                }
                else
                {
                    // Marking the key handled stops the text box from inserting a line break for
                    // plain Enter.
                    keyArgs.Handled = true;
                    if (Canvas != null)
                    {
                        Stop();
                        Focus();
                    }
                }
            }
            else if (keyArgs.Key == Key.Escape && Canvas != null)
            {
                keyArgs.Handled = true;
                Cancel();
                Focus();
            }
        }

        /// <summary>
        /// Gives focus back to the canvas if it had the focus when the editing started.
        /// </summary>
        private void Focus()
        {
            if (autoSelectCanvasOnEditorClosed && canvasHadFocus && Canvas != null)
            {
                // Any failure to move focus is ignored, since the editing has already ended at
                // this point.
                try
                {
                    Canvas.GetContentHost().Focus();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Clears the text box.
        /// Can be overridden in subclasses to manipulate the text box contents
        /// or objects linked to this text editor.
        /// </summary>
        /// <seealso cref="Stop"/>
        public virtual void Clear()
        {
            if (tb != null)
                tb.Clear();
        }

        /// <summary>
        /// Raises the <see cref="TextEdited"/> event, removes the text box from the canvas and releases the ownership.
        /// </summary>
        protected virtual void CommitEdit()
        {
            // TextEdited is raised while the text box is still shown and Editing is still true.
            // Stop clears the flag only afterwards.
            OnTextEdited(CreateEventArgs());
            RemoveAdorner();
            ReleaseOwnership();
        }

        /// <summary>
        /// Called after the text editing has finished.
        /// </summary>
        protected void OnTextEdited([NotNull] InputContextEventArgs args)
        {
            if (TextEdited != null)
                TextEdited(this, args);
        }

        /// <summary>
        /// Stops the text editing process and commits the changes.
        /// </summary>
        public override bool Stop()
        {
            if (Editing)
            {
                CommitEdit();
                // The field is cleared directly rather than through the Editing property. This
                // keeps the cancel path and its events out of a commit.
                editing = false;
            }
            return base.Stop();
        }

        /// <summary>
        /// Location of the text editor at the canvas in world coordinates.
        /// </summary>
        /// <remarks>
        /// You can set this property any time to move the text box.
        /// </remarks>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public IPoint Location
        {
            get { return location; }
            set
            {
                location = value;
                if (Editing) UpdateTextBoxLayout();
            }
        }

        /// <summary>
        /// The up vector in world coordinates.
        /// </summary>
        /// <remarks>
        /// You can set this property any time to set the text rotation.
        /// The text box gets rotated with the up vector. If <see cref="AutoFlipTextBox"/> is <c>true</c>
        /// and the up vector points downwards, the text box gets flipped.
        /// A <c>null</c> value means that no rotation is applied.
        /// </remarks>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public IPoint UpVector
        {
            get { return upVector; }
            set
            {
                upVector = value;
                if (Editing) UpdateTextBoxLayout();
            }
        }

        /// <summary>
        /// The normalized anchor of the text editor.
        /// </summary>
        /// <remarks>
        /// Can be used to center a label directly at it's model position instead of using the upper left corner of the text box.
        /// </remarks>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public IPoint Anchor
        {
            get { return anchor; }
            set
            {
                anchor = value;
                if (Editing) UpdateTextBoxLayout();
            }
        }

        /// <summary>
        /// Gets or sets the text box to be used for editing text.
        /// </summary>
        /// <remarks>
        /// If no text box has been set, one is created by <see cref="CreateTextBox"/>.
        /// </remarks>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public TextBox TextBox
        {
            get
            {
                if (tb == null)
                {
                    // Goes through the setter so that a created text box also gets the TextChanged
                    // handler.
                    TextBox = CreateTextBox();
                }

                return tb;
            }
            set
            {
                if (tb != null)
                {
                    // Unhooks the previous box so it no longer triggers layout updates for this
                    // mode.
                    tb.TextChanged -= TextBox_TextChanged;
                }
                tb = value;
                if (tb != null)
                {
                    tb.TextChanged += TextBox_TextChanged;
                }
            }
        }

        /// <inheritdoc/>
        public override void Install(IInputModeContext context)
        {
            base.Install(context);
            // These subscriptions keep the text box aligned while the view zooms or scrolls.
            // Uninstall removes them again.
            Canvas.ZoomChanged += CanvasZoomPropertyChanged;
            Canvas.ViewportChanged += viewportChangedHandler;

            if (autoStartEditing)
            {
                // With AutoStartEditing set, installing the mode opens the editor immediately.
                SetEditing(true);
            }
        }

        /// <summary>
        /// Adds the text box to the canvas.
        /// </summary>
        /// <remarks>
        /// As soon as the canvas has updated its visual, the text box is laid out, its text is selected
        /// and it gets the keyboard focus.
        /// </remarks>
        protected virtual void InstallAdorner()
        {
            // Focus is recorded before the text box is added and takes focus. This lets Focus()
            // later return focus only to a canvas that actually had it.
            canvasHadFocus = Canvas.IsKeyboardFocusWithin || Canvas.IsKeyboardFocused;
            var curCanvas = Canvas;
            textBoxCanvasObject = curCanvas.Add(TextBox, CanvasStyleDescriptor.Visual);
            RoutedEventHandler handler = null;
            // A one-shot handler that detaches itself first. The text box is measured, selected
            // and focused only after the canvas has drawn it, when the box is in the visual tree.
            handler = (_, __) =>
                          {
                              curCanvas.UpdatedVisual -= handler;
                              try
                              {
                                  MeasureTextBox();
                                  UpdateTextBoxLayout();
                                  TextBox.CaretIndex = TextBox.Text.Length;
                                  TextBox.SelectAll();
                                  TextBox.Focus();
                                  Keyboard.Focus(TextBox);
                              }
                              catch (SecurityException)
                              {
                                  // ignore focus problems
                              }
                          };
            curCanvas.UpdatedVisual += handler;
            // Invalidating the object makes the canvas update its visual, which fires the handler
            // above.
            textBoxCanvasObject.Invalidate();
        }

        /// <summary>
        /// Updates the transformation of the text box.
        /// </summary>
        protected virtual void UpdateTextBoxLayout()
        {
            double textBoxWidt = TextBox.ActualWidth;
            double textBoxHeight = TextBox.ActualHeight;
            UpdateTextBoxLayout(textBoxWidt, textBoxHeight);
        }

        /// <summary>
        /// Arranges the text box and applies the transformation that places it at its location.
        /// </summary>
        private void UpdateTextBoxLayout(double textBoxWidth, double textBoxHeight)
        {
            // When FitsWithinCanvas returns true, the box keeps a constant size on screen: it is
            // scaled by 1/zoom around the location. For example, with a box of 100 by 20 and
            // Anchor (0.5, 0.5), the first shift is (-50, -10) in box units. At zoom 2 this
            // becomes (-25, -5) in world units.
            if (FitsWithinCanvas(new SizeD(textBoxWidth, textBoxHeight)))
            {
                TextBox.Arrange(new Rect(0, 0, textBoxWidth, textBoxHeight));
                CanvasControl.SetElementBounds(TextBox, new Rect(0, 0, textBoxWidth, textBoxHeight));
                TransformGroup renderTransform = new TransformGroup();
                renderTransform.Children.Add(new TranslateTransform(
                                                    -Anchor.X * textBoxWidth,
                                                    -Anchor.Y * textBoxHeight));
                double scale = Canvas.Zoom;
                renderTransform.Children.Add(new ScaleTransform(1 / scale, 1 / scale));
                renderTransform.Children.Add(
                    new TranslateTransform(Location.X, Location.Y));
                renderTransform.Freeze();
                TextBox.RenderTransform = renderTransform;
            }
            else if (UpVector == null || (UpVector.X == 0 && UpVector.Y == -1))
            {
                // The unrotated case places the box directly in world coordinates. For example,
                // with Location (100, 100), Anchor (0.5, 0.5) and a box of 80 by 20, the rect is
                // (60, 90, 80, 20).
                var rect = new Rect(Location.X - Anchor.X * textBoxWidth,
                                    Location.Y - Anchor.Y * textBoxHeight, textBoxWidth, textBoxHeight);

                // Sets the text box position.
                TextBox.Arrange(rect);
                CanvasControl.SetElementBounds(TextBox, rect);
                TextBox.RenderTransform = Transform.Identity;
            }
            else
            {
                // Flipping only applies when the up vector has a downward component, that is Y >
                // 0.
                var flipToUp = AutoFlipTextBox && UpVector.Y > 0;

                TextBox.Arrange(new Rect(0, 0, textBoxWidth, textBoxHeight));
                CanvasControl.SetElementBounds(TextBox, new Rect(0, 0, textBoxWidth, textBoxHeight));
                // The default up vector (0, -1) gives -90 degrees, and adding 90 gives no
                // rotation. An up vector of (0, 1) gives 90 degrees: with flipping this becomes
                // 270 + 90 = 360, which is upright, and without flipping it becomes 180.
                double angle = Math.Atan2(UpVector.Y, UpVector.X);
                TransformGroup renderTransform = new TransformGroup();
                // The flipped case shifts by the mirrored anchor, so the anchor point still lands
                // on Location after the extra half turn.
                renderTransform.Children.Add(flipToUp
                                                ? new TranslateTransform(-textBoxWidth + Anchor.X * textBoxWidth,
                                                                        -textBoxHeight + Anchor.Y * textBoxHeight)
                                                : new TranslateTransform(-Anchor.X * textBoxWidth,
                                                                        -Anchor.Y * textBoxHeight));
                renderTransform.Children.Add(
                    new RotateTransform((flipToUp ? 270 : 90) + angle * 180 / Math.PI, 0, 0));
                renderTransform.Children.Add(new TranslateTransform(Location.X, Location.Y));
                renderTransform.Freeze();
                TextBox.RenderTransform = renderTransform;
            }
        }

        /// <summary>
        /// Decides whether the <see cref="TextBox"/> is shown at a constant size in view coordinates
        /// instead of being scaled with the canvas.
        /// </summary>
        /// <returns><code>true</code> if the zoom is very small or large, the scaled font would be too small,
        /// or the scaled text box would be larger than the canvas; otherwise <code>false</code>.</returns>
        protected virtual bool FitsWithinCanvas(SizeD textBoxSize)
        {
            double width = textBoxSize.Width;
            double height = textBoxSize.Height;
            double zoom = Canvas.Zoom;
            var surfaceSize = Canvas.Size;
            double surface = surfaceSize.Width + surfaceSize.Height;

            // Below zoom 0.1, above zoom 3, or when the font would appear smaller than 8 at this
            // zoom, the method returns true. For example, at zoom 0.5 with FontSize 12 the font
            // appears at 6, so the box keeps its screen size.
            if (zoom >= 0.1d)
            {
                if (zoom <= 3 && zoom * tb.FontSize >= 8d)
                {
                    // Only when zoomed in is the scaled box compared with the canvas width plus
                    // height. For example, at zoom 2 a box 300 wide becomes 600, which exceeds a
                    // 400 by 150 canvas (sum 550).
                    if (zoom > 1)
                    {
                        return zoom * width > surface || zoom * height > surface;
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Gets or Sets whether the <see cref="TextBox"/> gets flipped
        /// so that it reads from bottom to top if the up vector is inverted.
        /// </summary>
        public bool AutoFlipTextBox
        {
            get { return autoFlipTextBox; }
            set
            {
                autoFlipTextBox = value;
                if (Editing) UpdateTextBoxLayout();
            }
        }

        /// <summary>
        /// Called when the zoom property of the CanvasControl changed.
        /// </summary>
        private void CanvasZoomPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Editing)
            {
                MeasureTextBox();
                UpdateTextBoxLayout();
            }
        }

        /// <summary>
        /// Called when the text of the text box changed.
        /// </summary>
        /// <remarks>
        /// Measures the text box again and updates its layout.
        /// </remarks>
        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            if (Editing)
            {
                MeasureTextBox();
                UpdateTextBoxLayout();
            }
        }


        /// <summary>
        /// Measures the <see cref="TextBox"/> and updates its layout.
        /// </summary>
        /// <remarks>
        /// The text box gets at least a size of 10 by 10.
        /// </remarks>
        protected virtual void MeasureTextBox()
        {
            TextBox.InvalidateMeasure();
            TextBox.UpdateLayout();
            // Sets the text box size to the text size.
            TextBox.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Size size = TextBox.DesiredSize;
            // Each side is at least 10, so an empty text still leaves a visible, clickable box.
            size.Width = Math.Max(size.Width, 10);
            size.Height = Math.Max(size.Height, 10);
            // The layout is applied with the measured size because ActualWidth and ActualHeight
            // may not reflect the new text yet.
            UpdateTextBoxLayout(size.Width, size.Height);
            TextBox.UpdateLayout();
        }

        /// <inheritdoc />
        public override void Cancel()
        {
            // Cancels through SetEditing, which removes the box and raises EditingCanceled before
            // the base cancel runs.
            if (Editing) SetEditing(false);
            base.Cancel();
        }

        /// <inheritdoc />
        public override void Uninstall(IInputModeContext context)
        {
            Canvas.ZoomChanged -= CanvasZoomPropertyChanged;
            Canvas.ViewportChanged -= viewportChangedHandler;
            bool inCanvas;
            try
            {
                // If reading Parent throws a SecurityException, the box is treated as being in the
                // canvas, so removal is still attempted.
                inCanvas = tb != null && tb.Parent == Canvas;
            }
            catch (SecurityException)
            {
                inCanvas = true;
            }
            if (tb != null && inCanvas)
            {
                RemoveAdorner();
            }
            base.Uninstall(context);
        }

        /// <summary>
        /// Called after the viewport of the canvas changed.
        /// </summary>
        /// <remarks>
        /// If editing this method causes an update of the text box layout.
        /// </remarks>
        private void ViewportPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // only when we're editing
            if (Editing)
            {
                UpdateTextBoxLayout();
            }
        }
    }
}
