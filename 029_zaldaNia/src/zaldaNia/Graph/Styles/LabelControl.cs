using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// Subclass of <see cref="T:System.Windows.Controls.ContentControl">ContentControl</see> for rendering <see cref="T:zaldaNia.Graph.ILabel">ILabel</see>
  /// instances.
  /// </summary>
  /// <remarks>
  /// <para>
  /// This control provides auto content sizing, convenience properties for common
  /// label properties and notification mechanisms for appearance changes of the label instance.
  /// </para>
  /// <para>
  /// This class may be used as resource within templates, or it may be used to create
  /// visual representations of labels in custom <see cref="T:zaldaNia.Graph.Styles.ILabelStyle">ILabelStyle</see>
  /// implementations.
  /// </para>
  /// </remarks>
  /// <seealso cref="T:zaldaNia.Graph.Styles.ILabelStyle">ILabelStyle</seealso>
  /// <seealso cref="T:zaldaNia.Graph.ILabel">ILabel</seealso>
  [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
  public class LabelControl : ControlOfItem<ILabel>
  {
    /// <summary>
    /// Runs once per type before any instance exists, so the routed command and the default style
    /// key are in place before the first template lookup.
    /// </summary>
    static LabelControl()
    {
      UpdateLabelSize = new RoutedUICommand("Update Label Size", "UpdateLabelSize", typeof (LabelControl));
      // Without this override, WPF would look up the ContentControl theme style instead of a
      // LabelControl one, so a theme template keyed on this type would never apply.
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof (LabelControl), new FrameworkPropertyMetadata(typeof (LabelControl)));
    }

    /// <summary>
    /// Creates a new instance of LabelControl.
    /// </summary>
    public LabelControl()
    {
    }

    /// <summary>
    /// The backing storage for the <see cref="P:zaldaNia.Graph.Styles.LabelControl.AutoUpdateLabelSize">AutoUpdateLabelSize</see> property.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly DependencyProperty AutoUpdateLabelSizeProperty = DependencyProperty.Register("AutoUpdateLabelSize", typeof (bool), typeof (LabelControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure));

    /// <summary>
    /// Gets or sets whether the size of the label is updated automatically when the desired size of the content changes.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public bool AutoUpdateLabelSize
    {
      get
      {
        return (bool) GetValue(AutoUpdateLabelSizeProperty);
      }
      set
      {
        this.SetValue(AutoUpdateLabelSizeProperty, value);
      }
    }

    /// <summary>
    /// Returns the preferred size of this visual's content.
    /// </summary>
    /// <returns/>
    /// <param name="constraint"/>
    protected override Size MeasureOverride(Size constraint)
    {
      // While auto sizing, the content is measured against the maximum size rather than the
      // arranged size, so that DesiredSize reports what the content wants and not the current
      // label box.
      if (AutoUpdateLabelSize)
        return base.MeasureOverride(new Size(this.MaxWidth, this.MaxHeight));
      return base.MeasureOverride(constraint);
    }

    /// <summary>
    /// Called when the desired size of a child visual changes.
    /// </summary>
    /// <remarks>
    /// If <see cref="P:zaldaNia.Graph.Styles.LabelControl.AutoUpdateLabelSize">AutoUpdateLabelSize</see> is set, this implementation
    /// executes <see cref="F:zaldaNia.Graph.Styles.LabelControl.UpdateLabelSize">UpdateLabelSize</see> with the new desired size.
    /// </remarks>
    /// <param name="child">The child element with the new desired size.</param>
    protected override void OnChildDesiredSizeChanged(UIElement child)
    {
      base.OnChildDesiredSizeChanged(child);
      if (!AutoUpdateLabelSize)
        return;
      // An explicit Width and Height would pin DesiredSize to the current label size, so both are
      // cleared to NaN for one measure pass and then restored. Without this, the reported size
      // could never grow or shrink.
      if (!this.IsMeasureValid)
      {
        double width = this.Width;
        double height = this.Height;
        this.Width = this.Height = double.NaN;
        this.Measure(new Size(this.MaxWidth, this.MaxHeight));
        this.Width = width;
        this.Height = height;
      }
      // After this the command parameter is the unconstrained desired size; handlers receive a
      // Size and not a SizeD.
      Size desiredSize = this.DesiredSize;
      LabelControl.UpdateLabelSize.Execute(desiredSize, this);
    }

    /// <summary>
    /// Gets the <see cref="T:System.Windows.Input.RoutedUICommand">RoutedUICommand</see> instance used to
    /// notify the graph that the size of the label should be updated.
    /// </summary>
    /// <remarks>
    /// The <see cref="F:System.Windows.Input.ExecutedRoutedEventArgs.Parameter">Parameter</see> of this command
    /// is the new desired size of the control.
    /// </remarks>
    [NotNull]
    public static readonly RoutedUICommand UpdateLabelSize;

    /// <summary>
    /// Read-only registration means only this class holds the key, so templates can bind to
    /// IsFlipped but cannot set it.
    /// </summary>
    private static readonly DependencyPropertyKey IsFlippedPropertyKey = DependencyProperty.RegisterReadOnly("IsFlipped", typeof (bool), typeof (LabelControl), new PropertyMetadata(false));
    /// <summary>
    /// Backing storage for <see cref="P:zaldaNia.Graph.Styles.LabelControl.IsFlipped">IsFlipped</see>.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly DependencyProperty IsFlippedProperty = LabelControl.IsFlippedPropertyKey.DependencyProperty;
    private static readonly DependencyPropertyKey IsUpsideDownPropertyKey = DependencyProperty.RegisterReadOnly("IsUpsideDown", typeof (bool), typeof (LabelControl), new PropertyMetadata(false));
    /// <summary>
    /// Backing storage for <see cref="P:zaldaNia.Graph.Styles.LabelControl.IsUpsideDown">IsUpsideDown</see>.
    /// </summary>
    [NotNull]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty IsUpsideDownProperty = LabelControl.IsUpsideDownPropertyKey.DependencyProperty;

    /// <summary>
    /// Gets a value indicating whether the visual representation of the label is flipped because it would otherwise be drawn "upside down".
    /// </summary>
    [DefaultValue(false)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public bool IsFlipped
    {
      get
      {
        return (bool) GetValue(LabelControl.IsFlippedProperty);
      }
      protected set
      {
        SetValue(LabelControl.IsFlippedPropertyKey, value);
      }
    }

    /// <summary>
    /// Returns <see langword="true"/> if the label is drawn "upside down" in content coordinates.
    /// </summary>
    /// <remarks>
    /// Note that the label is only geometrically flipped
    /// if its <see cref="P:zaldaNia.Graph.Styles.LabelControlLabelStyle.AutoFlip">AutoFlip</see> property
    /// is set; this property is updated regardless, so that templates
    /// which depend on the non-rotated geometry (e.g. background shapes) can use it.
    /// </remarks>
    [DefaultValue(false)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public bool IsUpsideDown
    {
      get
      {
        return (bool) GetValue(IsUpsideDownProperty);
      }
      protected set
      {
        SetValue(IsUpsideDownPropertyKey, value);
      }
    }

    /// <summary>
    /// Static property-change callback that forwards to the instance virtual so that subclasses can
    /// override editing without touching the registration.
    /// </summary>
    private static void LabelTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((LabelControl) d).OnLabelTextChanged((string) e.OldValue, (string) e.NewValue);
    }

    /// <summary>
    /// Gets or sets the LabelText.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public string LabelText
    {
      get
      {
        return (string) GetValue(LabelTextProperty);
      }
      set
      {
        this.SetValue(LabelTextProperty, value);
      }
    }

    /// <summary>
    /// Updates the label text of the underlying <see cref="P:zaldaNia.Graph.Styles.LabelControl.Item">Item</see> to the new value.
    /// </summary>
    /// <remarks>
    /// The text is only changed if the canvas provides a graph that contains the label and
    /// the label's current text differs from <paramref name="newText"/>.
    /// This method may be overridden to customize the label editing scenario.
    /// </remarks>
    protected virtual void OnLabelTextChanged([CanBeNull] string oldText, [CanBeNull] string newText)
    {
      // A control with no canvas, such as one created only to measure preferred size, must not
      // write back to a graph.
      if (Canvas == null)
        return;
      IGraph graph = LookupHelper.Lookup<IGraph>(this.Canvas);
      // The equality check keeps the text set by InitializeFrom and UpdateFor from looping back
      // into SetLabelText, since those calls copy Item.Text into LabelText.
      if (graph == null || !graph.Contains(Item) || Item.Text == newText)
        return;
      // A null text is stored as empty, because UpdateGraph requires a non-null string.
      UpdateGraph(graph, newText ?? string.Empty);
    }

    /// <summary>
    /// Called in response to an OnLabelTextChanged, sets the text via
    /// <see cref="M:zaldaNia.Graph.IGraph.SetLabelText(zaldaNia.Graph.ILabel,System.String)">SetLabelText</see>.
    /// </summary>
    /// <param name="graph">The graph to edit.</param>
    /// <param name="text">The new label text.</param>
    protected virtual void UpdateGraph([NotNull] IGraph graph, [NotNull] string text)
    {
      graph.SetLabelText(this.Item, text);
    }

    /// <summary>
    /// Backing dp for the <see cref="P:zaldaNia.Graph.Styles.LabelControl.LabelText">LabelText</see> property.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [NotNull]
    public static readonly DependencyProperty LabelTextProperty = DependencyProperty.Register("LabelText", typeof (string), typeof (LabelControl), new PropertyMetadata(string.Empty, LabelTextPropertyChanged));

    /// <summary>
    /// Initializes this instance for the given label, context and style.
    /// </summary>
    public virtual void InitializeFrom([CanBeNull] IRenderContext context, [NotNull] ILabel label, [NotNull] LabelControlLabelStyle style)
    {
      // Canvas is assigned before LabelText, so the change callback raised by the next lines sees
      // the canvas; with a null context the write-back is skipped.
      this.Canvas = context != null ? context.Canvas : null;
      this.Item = label;
      this.LabelText = label!.Text;
      ApplyStyleContext(context, label, style);
      SetArrangeRect(label);
      this.UpdateContent(style, label);
      // A positive UpY means the up vector points down in screen coordinates (y grows downward),
      // so the text would read upside down. For example, up (0, -1) is upright, and up (0, 1)
      // gives IsUpsideDown = true.
      bool upsideDown = LabelExtensions.GetLayout(label).UpY > 0.0;
      this.IsUpsideDown = upsideDown;
      // IsUpsideDown always reports the geometry; IsFlipped is true only when the style also
      // allows flipping.
      this.IsFlipped = upsideDown && style.AutoFlip;
    }

    /// <summary>
    /// Updates this instance for the given label, context and style.
    /// </summary>
    public virtual void UpdateFor([CanBeNull] IRenderContext context, [NotNull] ILabel label, [NotNull] LabelControlLabelStyle style)
    {
      // Unlike InitializeFrom, this leaves Canvas and Item as they are and expects the control to
      // be reused for the same label.
      this.LabelText = label!.Text;
      ApplyStyleContext(context, label, style);
      SetArrangeRect(label);
      this.UpdateContent(style, label);
      bool upsideDown = LabelExtensions.GetLayout(label).UpY > 0.0;
      this.IsUpsideDown = upsideDown;
      this.IsFlipped = upsideDown && style.AutoFlip;
    }

    /// <summary>
    /// Sets the content of this control to the <see cref="P:zaldaNia.Graph.ILabel.Tag">Tag</see> of the label.
    /// </summary>
    protected virtual void UpdateContent([NotNull] LabelControlLabelStyle style, [NotNull] ILabel label)
    {
      this.Content = label.Tag;
    }

    /// <summary>
    /// Sets the size of this control based on the layout of the given label.
    /// </summary>
    protected virtual void SetArrangeRect([NotNull] ILabel label)
    {
      YOrientedRectangle layout = LabelExtensions.GetLayout(label);
      // Negative layout sizes are clamped to 0, because WPF rejects negative Width and Height.
      this.Width = Math.Max(0.0, layout.Width);
      this.Height = Math.Max(0.0, layout.Height);
    }
  }
}
