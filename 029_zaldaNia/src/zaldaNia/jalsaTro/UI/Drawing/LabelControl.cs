using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing {
    /// <summary>
    /// Label rendering control that is backed by a <see cref="ILabel"/> instance.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public class LabelControl : SelectableItemControl<ILabel> {

        /// <summary>
        /// Identifies the <see cref="UpdateLabelSizeCommand"/> command.
        /// </summary>
        public static readonly RoutedUICommand UpdateLabelSizeCommand;

        /// <summary>
        /// Identifies the <see cref="AutoUpdateLabelSize"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty AutoUpdateLabelSizeProperty;

        /// <summary>
        /// The key is private so that only this class and its subclasses can write the flip state,
        /// while the public property stays read-only.
        /// </summary>
        private static readonly DependencyPropertyKey IsFlippedPropertyKey;

        /// <summary>
        /// Identifies the <see cref="IsFlipped"/> dependency property.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public static readonly DependencyProperty IsFlippedProperty;

        /// <summary>
        /// Kept private for the same reason as the flip key; only the protected setter writes the
        /// upside-down state.
        /// </summary>
        private static readonly DependencyPropertyKey IsUpsideDownPropertyKey;

        /// <summary>
        /// Identifies the <see cref="IsUpsideDown"/> dependency property.
        /// </summary>
        [Obfuscation(Exclude = true,StripAfterObfuscation = false)]
         
        public static readonly DependencyProperty IsUpsideDownProperty;

        /// <summary>
        /// Identifies the <see cref="LabelText"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LabelTextProperty;


        static LabelControl() {
            UpdateLabelSizeCommand = new RoutedUICommand("Update Label Size", "UpdateLabelSize",
                                                         typeof(LabelControl));

            // Marked to affect measure so that turning the option on or off triggers a new measure
            // pass with the MaxWidth and MaxHeight constraint.
            AutoUpdateLabelSizeProperty = DependencyProperty.Register("AutoUpdateLabelSize", typeof (bool), typeof (LabelControl),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure));
            IsFlippedPropertyKey = DependencyProperty.RegisterReadOnly("IsFlipped", typeof (bool),
                typeof (LabelControl), new PropertyMetadata(false));
            IsFlippedProperty = IsFlippedPropertyKey.DependencyProperty;
            IsUpsideDownPropertyKey = DependencyProperty.RegisterReadOnly("IsUpsideDown", typeof (bool),
                typeof (LabelControl), new PropertyMetadata(false));
            IsUpsideDownProperty = IsUpsideDownPropertyKey.DependencyProperty;
            LabelTextProperty = DependencyProperty.Register("LabelText", typeof (string), typeof (LabelControl),
                new PropertyMetadata(string.Empty, OnLabelTextChanged));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LabelControl), new FrameworkPropertyMetadata(typeof(LabelControl)));
        }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public LabelControl() : base() {
        }

        internal void InitializeLabel( [CanBeNull] IPaintContext ctx, ILabel label, IStyle<ILabel> style) {
            Initialize(ctx, label, (ILabelVisualStyle) style);
        }

        internal void RefreshLabel([CanBeNull]IPaintContext ctx, ILabel label, IStyle<ILabel> style) {
            Refresh(ctx, label, (ILabelVisualStyle) style);
        }

        #region AutoUpdateLabelSize dependency property

        /// <summary>
        /// Gets/Sets the current auto update label size of this instance.
        /// </summary>
        public bool AutoUpdateLabelSize {
            get { return (bool) GetValue(AutoUpdateLabelSizeProperty); }
            set { SetValue(AutoUpdateLabelSizeProperty, value); }
        }

        /// <summary>
        /// Measure size if required and when <see cref="AutoUpdateLabelSize"/> is explicitly set.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize) {
            if (AutoUpdateLabelSize) {
                // With auto update the given space is ignored and only MaxWidth and MaxHeight
                // limit the content, so the desired size reflects the text and not the current
                // label size.
                return base.MeasureOverride(new Size(MaxWidth, MaxHeight));
            }
            return base.MeasureOverride(availableSize);
        }

        /// <summary>
        /// Issues an <see cref="UpdateLabelSizeCommand"/> with the desired size when <see cref="AutoUpdateLabelSize"/> is set.
        /// </summary>        
        protected override void OnChildDesiredSizeChanged(UIElement child)
        {
            base.OnChildDesiredSizeChanged(child);
            if (AutoUpdateLabelSize) {
                // WPF may not call Measure before this point. Width and Height are cleared for a
                // moment so the fixed label size does not limit the measurement, and then
                // restored.
                if (!IsMeasureValid) {
                    // can't rely on the Measure method being called!
                    double w = Width, h = Height;
                    Width = Height = Double.NaN;
                    Measure(new Size(MaxWidth, MaxHeight));
                    Width = w; Height = h;
                }
                var size = DesiredSize;
                // The desired size is sent as the command parameter; whoever handles the command
                // decides whether the label size changes.
                UpdateLabelSizeCommand.Execute(size, this);
            }
        }
        #endregion

        /// <summary>
        /// Gets the current flip state of this instance.
        /// </summary>
        [DefaultValue(false)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public bool IsFlipped
        {
            get { return (bool) GetValue(IsFlippedProperty); }
            protected set { SetValue(IsFlippedPropertyKey, value); }
        }

        /// <summary>
        /// Gets whether the label of this instance is upside down.
        /// </summary>
        [DefaultValue(false)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public bool IsUpsideDown
        {
            get { return (bool) GetValue(IsUpsideDownProperty); }
            protected set { SetValue(IsUpsideDownPropertyKey, value); }
        }

        private static void OnLabelTextChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs) {
            ((LabelControl)dependencyObject).OnLabelTextChanged((string)dependencyPropertyChangedEventArgs.OldValue, (string)dependencyPropertyChangedEventArgs.NewValue);
        }

        /// <summary>
        /// Gets/Sets the label text that is displayed by this instance.
        /// </summary>
        public string LabelText {
            get { return (string) GetValue(LabelTextProperty); }
            set { SetValue(LabelTextProperty, value); }
        }

        /// <summary>
        /// The implementation of the <see cref="LabelTextProperty"/> property changed callback.
        /// If there is a canvas available that has a graph containing the current label
        /// and the label's text differs, <see cref="SetLabelText"/> is invoked.
        /// </summary>
        protected virtual void OnLabelTextChanged(string oldText, string newText) {
            // Without a canvas or with a label not in its graph, edits to LabelText change only
            // this control and never reach the model.
            if (Canvas != null) {
                IGraph graph = Canvas.Get<IGraph>();
                // Comparing against the current text prevents a loop, because Initialize and
                // Refresh copy the label text into LabelText and would otherwise write the same
                // text back.
                if ( graph != null && graph.Contains(Item) &&
                    Item.Text != newText)
                {
                    // A null text is stored as an empty string, so the graph never receives null.
                    SetLabelText(graph, newText ?? string.Empty);
                }
            }
        }

        /// <summary>
        /// Sets the given text to the label at the graph.
        /// </summary>
        /// <seealso cref="ILabel.Text"/>
        protected virtual void SetLabelText([NotNull] IGraph graph, [NotNull] string labelText) {
            graph.SetLabelText(Item, labelText);
        }

        /// <summary>
        /// Initializes this control with the label and style and synchronizes the <see cref="LabelText"/>.
        /// </summary>
        protected virtual void Initialize([CanBeNull] IPaintContext ctx, [NotNull] ILabel label, [NotNull] ILabelVisualStyle style) {
            // Only Initialize sets Canvas; Refresh keeps the canvas from the first call.
            Canvas = ctx != null ? ctx.Canvas : null;
            Item = label;
            // Item is set before LabelText, so the change callback compares against this label and
            // finds the text the same, which means no write goes back to the graph.
            LabelText = label.Text;
            UpdateItemState(ctx, label, (IStyle<ILabel>) style);
            UpdateSize(label);
            UpdateContent(style, label);

            // A positive up vector Y points down on the screen, so the text is upside down;
            // flipping happens only if the style also allows AutoFlip.
            bool upsideDown = label.Layout.UpY > (double) 0;
            IsUpsideDown = upsideDown;
            IsFlipped = upsideDown && style.AutoFlip;
        }

        /// <summary>
        /// Updates this control with the label and style and synchronizes the <see cref="LabelText"/>.
        /// </summary>
        protected virtual void Refresh([CanBeNull] IPaintContext ctx, [NotNull] ILabel label, [NotNull] ILabelVisualStyle style) {
            LabelText = label.Text;
            UpdateItemState(ctx, label, (IStyle<ILabel>) style);
            UpdateSize(label);
            UpdateContent(style, label);

            bool upsideDown = label.Layout.UpY > (double) 0;
            IsUpsideDown = upsideDown;
            IsFlipped = upsideDown && style.AutoFlip;
        }

        /// <summary>
        /// Updates the content of this control using the style's user tag provider.
        /// </summary>
        protected virtual void UpdateContent([NotNull] ILabelVisualStyle style, [NotNull] ILabel label) {
            // Without a canvas an empty lookup is passed, so the tag provider always gets a
            // non-null context.
            Content = style.UserTagProvider.GetUserTag(label, Canvas ?? Lookups.Empty);
        }

        /// <summary>
        /// Sets the size to the label's size.
        /// </summary>
        /// <remarks>
        /// Negative sizes are not possible to set. Therefore 0 is used as the minimum value.
        /// </remarks>
        /// <param name="label">the label which size is used</param>
        protected virtual void UpdateSize([NotNull] ILabel label) {
            // Layout sizes can be negative, and WPF throws for negative Width or Height, so they
            // are clamped to 0.
            Width = Math.Max(0.0d, label.Layout.Width);
            Height = Math.Max(0.0d, label.Layout.Height);
        }
    }
}
