/*
 * Draws debugger value annotations as inline tags after the end of editor lines. Each tag is
 * placed in a WPF adornment layer and nudged sideways so it doesn't overlap pinned data tips.
 * AddAnnotations stores each annotation list under a range marker and draws it right away.
 * Highlight later redraws the stored lists whose ranges touch a given span. AddAdornment builds
 * the control, moves it away from tips and registers a space-negotiating tag. The tag's own
 * lifetime, a child of the container lifetime, ends when the layer removes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.TextControl;
using JetBrains.UI.Controls;
using JetBrains.UI.Extensions;
using JetBrains.UI.RichText;
using JetBrains.UI.Utils;
using JetBrains.Util;
using JetBrains.Util.Colors;
using JetBrains.Util.Collections;
using JetBrains.Util.Extension;
using JetBrains.Util.Interop;
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Formatting;
using Microsoft.VisualStudio.Text.Tagging;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger
{
  public sealed partial class DebugAdornmentsContainer
  {
    private readonly IAdornmentLayer myAdornmentLayer;
    [CanBeNull] private readonly IAdornmentLayer myPinnableTipsAdornmentLayer;
    private readonly Lifetime myLifetime;
    private readonly IShellLocks myThreading;
    private readonly ITextControl myTextControl;
    private readonly IWpfTextView myVSTextView;
    private readonly ClrTypeElementPainter myColorCache;
    /// <summary>
    /// Keyed by range markers, so stored ranges follow document edits; Highlight walks this map to
    /// redraw tags.
    /// </summary>
    private readonly Dictionary<IRangeMarker, List<Annotation>> myAnnotations;
    private readonly ISolution mySolution;
    private readonly Property<ModifierKeys> myKeyboardModifiers;
    private readonly bool myUseEditorTextFont;

    /// <summary>
    /// Supplies the font family, weight and em size that ApplyTextEditorFont copies onto
    /// presenters.
    /// </summary>
    [CanBeNull] private TextFormattingRunProperties myTextProperties;
    /// <summary>
    /// When set, presenters use Ideal text formatting with ClearType rendering.
    /// </summary>
    private bool myEnableClearType;

    public void AddAnnotations(DocumentRange range, [NotNull] List<Annotation> list)
    {
      myAnnotations.Add(range.CreateRangeMarker(), list);
      // The tag goes on the view line that holds the start offset of the range, even when the
      // range spans several lines.
      var viewLineContainingBufferPosition = myVSTextView.GetTextViewLineContainingBufferPosition(new SnapshotPoint(myVSTextView.TextSnapshot, range.StartOffset.Offset));
      AddAdornment(viewLineContainingBufferPosition, list);
    }

    /// <summary>
    /// For every text-relative pinned tip with a visual, each new element whose screen bounds meet
    /// the tip's bounds is moved to its right. Label handlers stay attached while the given
    /// lifetime lives.
    /// </summary>
    private void CheckAndMoveAdornments(Lifetime lifetime, IList<UIElement> elementToCheck)
    {
      // Without a pinnable tips layer there is nothing to avoid.
      if (myPinnableTipsAdornmentLayer == null)
        return;

      foreach (IAdornmentLayerElement element in myPinnableTipsAdornmentLayer.Elements)
      {
        if (element.Behavior == AdornmentPositioningBehavior.TextRelative)
        {
          var uiElement = element.Adornment;
          if (uiElement != null)
          {
            var tipBoundsInPixels = uiElement.GetElementBoundsInScreenPixels();
            foreach (var existingElement in elementToCheck)
            {
              var newElementBoundsInScreenPixels = existingElement.GetElementBoundsInScreenPixels();
              // A rect at exactly 0,0 means the element is not laid out yet. Its bounds are then
              // estimated from the layer's screen origin plus its Canvas offsets scaled from
              // 96-dpi units; for example, a left of 50 at 144 dpi becomes 75 pixels. The size is
              // assumed to be 1000 by 10.
              if (newElementBoundsInScreenPixels.X.IsNearlyEqual(0d) && newElementBoundsInScreenPixels.Y.IsNearlyEqual(0d))
              {
                var gridRect = ((UIElement)myAdornmentLayer).GetElementBoundsInScreenPixels();
                var localLeft = Canvas.GetLeft(existingElement) * ((Visual)myAdornmentLayer).FromAvalonElement().DpiX / DpiResolution.DeviceIndependent96DpiValue;
                var localTop = Canvas.GetTop(existingElement) * ((Visual)myAdornmentLayer).FromAvalonElement().DpiY / DpiResolution.DeviceIndependent96DpiValue;
                newElementBoundsInScreenPixels = new Rect(gridRect.Left + localLeft, gridRect.Top + localTop, 1000d, 10d);
              }

              if (newElementBoundsInScreenPixels.IntersectsWith(tipBoundsInPixels))
              {
                // if it's a Tip, label is a content, not uiElement
                if (uiElement.DesiredSize.Width.IsNearlyEqual(0d))
                {
                  var label = uiElement.FindVisualDescendant<Label>();
                  if (label != null)
                  {
                    double originalLeft = Canvas.GetLeft(existingElement);
                    // The tip follows the label when it moves, so coordinates are recalculated relative to the label
                    EventHandler labelLayoutUpdated = delegate
                                                      {
                                                        Rect labelBounds = label.GetElementBoundsInScreenPixels();

                                                        // A label still at X 0 has not been laid out, so the
                                                        // element is not moved yet.
                                                        if (labelBounds.X.IsNearlyEqual(0d) == false)
                                                        {
                                                          // The 10 unit gap is scaled to device pixels like
                                                          // the other offsets, then the point is converted
                                                          // back into layer coordinates.
                                                          double makeLessIntersect = 10d * label.FromAvalonElement().DpiX / DpiResolution.DeviceIndependent96DpiValue;
                                                          var point = ((UIElement)myAdornmentLayer).PointFromScreen(new Point(labelBounds.Right + makeLessIntersect, labelBounds.Y));
                                                          // Taking the max means the element only moves right
                                                          // of where it was first placed, never left.
                                                          double left = Math.Max(originalLeft, point.X);
                                                          Canvas.SetLeft(existingElement, left);
                                                        }
                                                      };

                    // Run once now so the position is right before any layout pass fires.
                    labelLayoutUpdated(null, EventArgs.Empty);

                    // Subscribes now and unsubscribes when the adornment lifetime ends, which
                    // AddAdornment ties to the tag's removal.
                    lifetime.AddBracket(() => label.LayoutUpdated += labelLayoutUpdated, () => label.LayoutUpdated -= labelLayoutUpdated);
                  }
                  else
                  {
                    // Without a label, the element is simply pushed 100 units past the tip's left
                    // edge.
                    var newLeft = Canvas.GetLeft(uiElement) + 100d;
                    Canvas.SetLeft(existingElement, newLeft);
                  }
                }
                else
                {
                  var newLeft = Canvas.GetLeft(uiElement) + 100d;
                  Canvas.SetLeft(existingElement, newLeft);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Runs later or at once on the shell's threading, under a read lock. It drops the tags in the
    /// span, then redraws every stored annotation list whose range meets or touches the span.
    /// </summary>
    private void Highlight(SnapshotSpan span, ITextControl textControl, IWpfTextView view)
    {
      myThreading.ExecuteOrQueue(myLifetime, "Highlight Debugger Values", () =>
      {
        using (myThreading.UsingReadLock())
        {
          myAdornmentLayer.RemoveAdornmentsByVisualSpan(span);
          foreach (var map in myAnnotations)
          {
            var range = map.Key.Range;
            // Touching counts too, so a range that ends exactly at the span's start is still
            // redrawn.
            if (!range.IntersectsOrContacts(new TextRange(span.Start.Position, span.End.Position))) 
              continue;
            
            // Tags are anchored to the line holding the start of the annotated range, as
            // AddAnnotations does.
            var viewLineContainingBufferPosition = view.GetTextViewLineContainingBufferPosition(new SnapshotPoint(view.TextSnapshot, range.StartOffset));
            AddAdornment(viewLineContainingBufferPosition, map.Value);
          }
        }
      });
    }

    /// <summary>
    /// Replaces the alpha of each part's colors; with 200 out of 255 the text is about 78 percent
    /// opaque.
    /// </summary>
    private void ApplyAlpha(RichText text, byte alpha)
    {
      foreach (RichString part in text.GetFormattedParts())
      {
        TextStyle style = part.Style;
        var foreground = System.Drawing.Color.FromArgb(alpha, style.ForegroundColor);
        // An empty background stays empty rather than becoming a translucent color.
        var background = style.BackgroundColor == System.Drawing.Color.Empty ? System.Drawing.Color.Empty : System.Drawing.Color.FromArgb(alpha, style.BackgroundColor);
        part.Style = new TextStyle(style.FontStyle, foreground, background) {Effect = style.Effect, EffectColor = style.EffectColor};
      }
    }

    private void AddAdornment(ITextViewLine line, IReadOnlyCollection<Annotation> annotations)
    {
      FrameworkElement control = CreateAdornmentControl(annotations, myUseEditorTextFont);
      // The control sits 10 units right of the line's text end, aligned with the text top.
      Canvas.SetLeft(control, line.TextRight + 10);
      Canvas.SetTop(control, line.TextTop);

      // This child lifetime ends in the removal callback below, which also detaches any label
      // layout handlers added while avoiding tips.
      var adornmentLifetime = Lifetime.Define(myLifetime);
      CheckAndMoveAdornments(adornmentLifetime.Lifetime, new List<UIElement> {control});

      var tag = new SpaceNegotiatingAdornmentTag(control.Width, 0, line.Baseline, line.TextHeight, 0, PositionAffinity.Successor, annotations, this);
      // The one-character span starts at the line end, so the tag follows the line's last
      // position.
      myAdornmentLayer.AddAdornment(AdornmentPositioningBehavior.TextRelative, new SnapshotSpan(line.End, 1), tag, control, (removedTag, removedElement) => adornmentLifetime.Terminate());
    }

    /// <summary>
    /// The list must not be empty, because First and Last throw on an empty sequence. Presenters
    /// sit side by side on a horizontal panel inside a border with the data tip background.
    /// </summary>
    private FrameworkElement CreateAdornmentControl(IReadOnlyCollection<Annotation> annotations, bool useTextEditorFont)
    {
      var stackPanel = new StackPanel()
      {
        HorizontalAlignment = HorizontalAlignment.Center,
        Orientation = Orientation.Horizontal
      };

      var tipCanvas = new Border
      {
        Background = new SolidColorBrush(myColorCache.GetDebuggerDataTipBackgroundColor().Value.ToAvalonColor()),
        HorizontalAlignment = HorizontalAlignment.Center,
        VerticalAlignment = VerticalAlignment.Center,
        Child = stackPanel
      };

      Annotation firstAnnotation = annotations.First();
      Annotation lastAnnotation = annotations.Last();

      foreach (Annotation annotation in annotations)
      {
        RichText text = new RichText().Append(annotation.Text);
        // Every annotation except the last gets a trailing comma, so three values read as "a,"
        // "b," "c".
        if (lastAnnotation != annotation)
          text = text.Append(",");
        ApplyAlpha(text, 200);
        RichTextPresenter presenter = CreatePresenter(text, useTextEditorFont);

        // Hyperlinks target the annotation's own presenter, except for the first annotation when
        // the menu isn't right-handed: that one targets the whole border.
        UIElement tagElement = firstAnnotation != annotation || DebugDataTip.IsMenuRightHanded() ? presenter : (UIElement) tipCanvas;
        ConfigureHyperlinks(presenter, annotation, tagElement);

        stackPanel.Children.Add(presenter);
      }

      return tipCanvas;
    }

    private RichTextPresenter CreatePresenter(RichText text, bool useTextEditorFont)
    {
      var textPresenter = new RichTextPresenter
      {
        Padding = new Thickness(2, 0, 4, 1),
        Margin = new Thickness(3, 0, 0, 0),
        Foreground = new SolidColorBrush(myColorCache.GetTextColor().Value.ToAvalonColor()),
        IsAutoContrasted = false,
        RichText = text,
        VerticalAlignment = VerticalAlignment.Center,
        HorizontalAlignment = HorizontalAlignment.Center,
        MaxLineCount = 1
      };
      // ClearType and Ideal formatting are applied per presenter, only when enabled.
      if (myEnableClearType)
      {
        TextOptions.SetTextFormattingMode(textPresenter, TextFormattingMode.Ideal);
        TextOptions.SetTextRenderingMode(textPresenter, TextRenderingMode.ClearType);
      }
      if (useTextEditorFont)
        ApplyTextEditorFont(textPresenter);

      return textPresenter;
    }

    private void ApplyTextEditorFont(RichTextPresenter presenter)
    {
      presenter.FontFamily = myTextProperties.Typeface.FontFamily;
      presenter.FontWeight = myTextProperties.Typeface.Weight;
      presenter.FontSize = myTextProperties.FontRenderingEmSize;
    }
  }
}
