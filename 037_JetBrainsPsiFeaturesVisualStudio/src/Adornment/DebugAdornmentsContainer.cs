/*
 * Shows debugger value annotations as inline adornments placed just past the end of lines in a
 * Visual Studio text view. AddAnnotations stores each document range as a range marker, together
 * with its annotation list and any custom controls, and draws the adornment at once. Highlight
 * clears the adornments in a visual span and redraws every stored entry whose marker range touches
 * that span, reusing the same lists and control instances. It runs through ExecuteOrQueue under a
 * read lock. Each adornment is a horizontal StackPanel built by CreateAdornmentControl, with the
 * annotation texts shown as RichTextPresenters inside a Border that has the data tip background.
 * RemoveAllAdornments detaches the custom controls, empties both dictionaries and clears the
 * layer.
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
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Util;
using JetBrains.Application;
using JetBrains.Application.Threading;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.UI.Controls;
using JetBrains.UI.Extensions;
using JetBrains.UI.RichText;
using JetBrains.UI.Utils;
using JetBrains.Util;
using JetBrains.Util.Interop;
using JetBrains.Util.Logging;
using JetBrains.Util.Media;
using JetBrains.Util.NetFX.Media.Colors;
using JetBrains.ProjectModel;
using JetBrains.TextControl;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Formatting;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Text.Classification;
using Thickness = System.Windows.Thickness;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Adornment
{
  public sealed partial class DebugAdornmentsContainer
  {
    private readonly IAdornmentLayer myAdornmentLayer;
    [CanBeNull]
    private readonly IAdornmentLayer myPinnableTipsAdornmentLayer;
    [CanBeNull]
    private readonly IAdornmentLayer myExceptionHelperAdornmentLayer;
    private readonly Lifetime myLifetime;
    private readonly IShellLocks myThreading;
    private readonly ITextControl myTextControl;
    private readonly IWpfTextView myVSTextView;
    private readonly ClrTypeElementPainter myColorCache;
    /// <summary>
    /// Keyed by range marker; Highlight reads each marker's current Range to decide which entries
    /// to redraw.
    /// </summary>
    private readonly Dictionary<IRangeMarker, List<Annotation>> myAnnotations = new Dictionary<IRangeMarker, List<Annotation>>();
    /// <summary>
    /// Controls are created once per marker and reused by every redraw. The flag decides whether a
    /// control goes into the tip panel (true) or the outer panel (false) in CreateAdornmentControl.
    /// </summary>
    private readonly Dictionary<IRangeMarker, List<(bool IsAnnotation, UIElement Element)>> myControls = new Dictionary<IRangeMarker, List<(bool IsAnnotation, UIElement Element)>>();
    private readonly ISolution mySolution;

    private readonly Property<ModifierKeys> myKeyboardModifiers
      = new Property<ModifierKeys>("MarkupRootTagsController::myKeyboardModifiers")
      {
        Value = Keyboard.Modifiers
      };

    private readonly bool myUseEditorTextFont;
    /// <summary>
    /// ApplyTextEditorFont reads its typeface and em size, so this must be non-null whenever
    /// presenters are built with the editor font.
    /// </summary>
    private TextFormattingRunProperties myTextProperties;
    private bool myEnableClearType;
    /// <summary>
    /// Switches presenter padding (5 vs 2) and margin (0 vs 3) and stretch alignment, and allows a
    /// single background colour to move onto the presenter.
    /// </summary>
    private readonly bool myAddMargins;
    private readonly ILogger myLogger;

    public void AddAnnotations(DocumentRange range, List<Annotation> list, List<ICustomDebugControl> controls = null)
    {
      var marker = range.CreateRangeMarker();
      // CreateControl runs only here; later redraws move these same instances between panels
      // rather than creating new ones.
      var elements = controls?.Select(x => (x.IsAnnotation, x.CreateControl())).ToList();
      // Dictionary.Add throws if this marker is already a key.
      myAnnotations.Add(marker, list);
      if (elements != null)
        myControls.Add(marker, elements);
      // The adornment is placed on the line holding the start of the range, as Highlight places
      // it too.
      var line = myVSTextView.GetTextViewLineContainingBufferPosition(new SnapshotPoint(myVSTextView.TextSnapshot, range.StartOffset.Offset));
      AddAdornment(line, list, elements);
    }

    public void RemoveAllAdornments()
    {
      // Only controls that are FrameworkElements currently inside a Panel are detached. A WPF
      // element can have only one parent, so detaching lets it be added elsewhere.
      foreach (var control in myControls.Values.SelectMany(x => x))
      {
        if (!(control.Element is FrameworkElement fe))
          continue;
        if (!(fe.Parent is Panel panel))
          continue;
        panel.Children.Remove(fe);
      }
      myControls.Clear();
      myAnnotations.Clear();
      myAdornmentLayer.RemoveAllAdornments();
    }

    private void Highlight(SnapshotSpan span, ITextControl textControl, IWpfTextView view)
    {
      // The work is handed to ExecuteOrQueue with myLifetime, and the marker ranges are read under
      // the read lock.
      myThreading.ExecuteOrQueue(myLifetime, "Highlight Debugger Values", () =>
      {
        using (myThreading.UsingReadLock())
        {
          myAdornmentLayer.RemoveAdornmentsByVisualSpan(span);
          var line = view.GetTextViewLineContainingBufferPosition(new SnapshotPoint(view.TextSnapshot, span.End.Position));

          foreach (var pair in myAnnotations)
          {
            var range = pair.Key.Range;
            // Touching counts as well as overlap. For example, a marker at 10–15 and a span at
            // 15–20 share offset 15, so that marker is redrawn.
            if (range.IntersectsOrContacts(new TextRange(span.Start, span.End)))
            {
              // The line is taken from the marker start, the same line AddAnnotations uses.
              line = view.GetTextViewLineContainingBufferPosition(new SnapshotPoint(view.TextSnapshot, range.StartOffset));
              // GetValueSafe yields null for markers stored without controls, which AddAdornment
              // accepts as no extra controls.
              var controls = myControls.GetValueSafe(pair.Key);
              AddAdornment(line, pair.Value, controls);
            }
          }
        }
      });
    }

    /// <summary>
    /// Replaces each part's style with the same colours at the given alpha, keeping font style and
    /// effect. For example, alpha 200 out of 255 is about 78% opaque.
    /// </summary>
    private static void ApplyAlpha(RichText text, byte alpha)
    {
      foreach (var part in text.GetFormattedParts())
      {
        var style = part.Style;
        var fcolor = style.ForegroundColor.WithA(alpha);
        // A default background or effect colour stays default instead of receiving the alpha.
        var bcolor = style.BackgroundColor != default ? style.BackgroundColor.WithA(alpha) : default;
        var ecolor = style.EffectColor != default ? style.EffectColor.WithA(alpha) : default;
        var newStyle = new TextStyle(style.FontStyle, fcolor, bcolor)
        {
          Effect = style.Effect,
          EffectColor = ecolor
        };
        part.Style = newStyle;
      }
    }

    /// <summary>
    /// Puts the control 10 pixels right of the text end at the line's text top, then anchors it to
    /// a zero-length span at the line end. For example, with TextRight at 400 the control sits at
    /// 410, or at 442 when the line overlaps the exception helper.
    /// </summary>
    private void AddAdornment(ITextViewLine line, IReadOnlyCollection<Annotation> annotations, List<(bool IsAnnotation, UIElement Element)> ending = null)
    {
      var adornmentControl = CreateAdornmentControl(annotations, myUseEditorTextFont, ending);
      Canvas.SetLeft(adornmentControl, line.TextRight + 10);
      Canvas.SetTop(adornmentControl, line.TextTop);

      if (ShouldMoveFromExceptionTip(line))
      {
        Canvas.SetLeft(adornmentControl, Canvas.GetLeft(adornmentControl) + 32);
      }

      CheckAndMoveAdornments(myLifetime, new List<UIElement>{ adornmentControl });
      var adornmentTag = new SpaceNegotiatingAdornmentTag(adornmentControl.Width, 0, line.Baseline, line.TextHeight, 0, PositionAffinity.Successor, annotations, this);
      // TextRelative positioning keeps the adornment tied to the text position of the line end.
      myAdornmentLayer.AddAdornment(AdornmentPositioningBehavior.TextRelative, new SnapshotSpan(line.End, length: 0), adornmentTag, adornmentControl, null);
    }

    /// <summary>
    /// Checks only the first element of the exception helper layer. Returns false when that layer
    /// is null, empty, or its element has no visual span.
    /// </summary>
    private bool ShouldMoveFromExceptionTip(ITextViewLine line)
    {
      var element = myExceptionHelperAdornmentLayer?.Elements.FirstOrDefault();
      return element != null && element.VisualSpan.HasValue && line.IntersectsBufferSpan(element.VisualSpan.Value);
    }

    /// <summary>
    /// The outer panel receives the non-annotation custom controls first and the Border last.
    /// Inside the Border, the tip panel receives the annotation-flagged controls before the
    /// presenters, because ending is processed before annotations.
    /// </summary>
    private FrameworkElement CreateAdornmentControl(IReadOnlyCollection<Annotation> annotations, bool useTextEditorFont,  [CanBeNull] List<(bool IsAnnotation, UIElement Element)> ending)
    {
      var adornmentControl = new StackPanel{HorizontalAlignment = HorizontalAlignment.Center, Orientation = Orientation.Horizontal};
      var tipsStackPanel = new StackPanel { HorizontalAlignment = HorizontalAlignment.Center, Orientation = Orientation.Horizontal};
      var tipsLoopContainer = new Border
      {
        Background = new SolidColorBrush(ColorsWinEx.ToAvalonColor(myColorCache.GetDebuggerDataTipBackgroundColor())),
        HorizontalAlignment = HorizontalAlignment.Center,
        VerticalAlignment = VerticalAlignment.Center,
        Child = tipsStackPanel,
        Margin = new Thickness(8, 0, 0, 0)
      };

      if (ending != null)
      {
        foreach (var tuple in ending)
        {
          var isAnnotation = tuple.Item1;
          var uiElement = tuple.Item2;
          // These instances may still sit in the panel of an earlier adornment, so they are
          // removed from that parent first. Only a StackPanel parent is handled here.
          if (VisualTreeHelper.GetParent(uiElement) is StackPanel parent)
            parent.Children.Remove(uiElement);

          if (isAnnotation)
            tipsStackPanel.Children.Add(uiElement);
          else
            adornmentControl.Children.Add(uiElement);
        }
      }

      if (annotations.Any())
      {
        var firstAnnotation = annotations.First();
        var lastAnnotation = annotations.Last();
        foreach (var annotation in annotations)
        {
          var richText = new RichText().Append(annotation.Text);
          // Every annotation except the last gets a trailing comma, so "a", "b", "c" render as
          // "a," "b," "c". The match is by reference, so any other occurrence of the last instance
          // also gets no comma.
          if (!ReferenceEquals(lastAnnotation, annotation)) richText = richText.Append(",");
          ApplyAlpha(richText, 200);
          var presenter = CreatePresenter(richText, useTextEditorFont);
          // The first annotation passes the whole Border as its element unless the menu is
          // right-handed. All other annotations pass their own presenter.
          var tagElement = ReferenceEquals(firstAnnotation, annotation) && !DataTip<DebugDataTipDescriptor.DebugDataTipTreeModel, DebugDataTipDescriptor>.IsMenuRightHanded() ? tipsLoopContainer : (UIElement) presenter;
          ConfigureHyperlinks(presenter, annotation, tagElement);
          tipsStackPanel.Children.Add(presenter);
        }
      }
      adornmentControl.Children.Add(tipsLoopContainer);
      return adornmentControl;
    }

    /// <summary>
    /// Returns the background shared by all parts, or null if any two parts differ or there are no
    /// parts. For example, backgrounds X, X give X, while X, Y give null.
    /// </summary>
    [CanBeNull]
    private JetRgbaColor? GetSingleBackgroundColor(RichText text)
    {
      JetRgbaColor? result = null;
      foreach (var richString in text.GetFormattedParts())
      {
        if (result == null)
          result = richString.Style.BackgroundColor;
        if (result != richString.Style.BackgroundColor)
          return null;
      }

      return result;
    }

    private RichTextPresenter CreatePresenter(RichText text, bool useTextEditorFont)
    {
      var presenter = new RichTextPresenter
      {
        Padding = new Thickness(myAddMargins ? 5 : 2, 0, 4, 1),
        Margin = new Thickness(myAddMargins ? 0 : 3, 0, 0, 0),
        Foreground = new SolidColorBrush(ColorsWinEx.ToAvalonColor(myColorCache.GetDebuggerDataTipTextColor())),
        IsAutoContrasted = false,
        RichText = text,
        VerticalAlignment = myAddMargins ? VerticalAlignment.Stretch :  VerticalAlignment.Center,
        HorizontalAlignment = HorizontalAlignment.Center,
        MaxLineCount = 1
      };

      if (myAddMargins)
      {
        var backgroundColor = GetSingleBackgroundColor(text);
        if (backgroundColor != null)
        {
          // The shared colour moves onto the presenter brush and the text background becomes
          // transparent, so the colour also covers the padding.
          presenter.Background = new SolidColorBrush(ColorsWinEx.ToAvalonColor(backgroundColor.Value));
          presenter.RichText.SetBackColor(JetRgbaColors.Transparent);
        }
      }

      // Ideal formatting with ClearType rendering is applied only when the flag is set.
      if (myEnableClearType)
      {
        TextOptions.SetTextFormattingMode(presenter, TextFormattingMode.Ideal);
        TextOptions.SetTextRenderingMode(presenter, TextRenderingMode.ClearType);
      }

      if (useTextEditorFont)
      {
        ApplyTextEditorFont(presenter);
      }

      return presenter;
    }

    private void ApplyTextEditorFont([NotNull] RichTextPresenter presenter)
    {
      presenter.FontFamily = myTextProperties.Typeface.FontFamily;
      presenter.FontWeight = myTextProperties.Typeface.Weight;
      presenter.FontSize = myTextProperties.FontRenderingEmSize;
    }
  }
}
