using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Options;
using JetBrains.ProjectModel;
using JetBrains.TextControl;
using JetBrains.UI.Controls;
using JetBrains.UI.Extensions;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Formatting;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Adornment
{
  /// <summary>
  /// The container's place in its view: the layer its boxes are drawn in, the lines it draws again when the view lays
  /// them out, the pinned data tips its boxes move away from, and the links of its texts.
  /// </summary>
  public sealed partial class DebugAdornmentsContainer
  {
    /// <summary>The boxes of the text control's values, in the view's layer of value hints, while the lifetime lasts;
    /// the layers of the pinned data tips and of the exception helper, where the view has them, are kept clear of.</summary>
    public DebugAdornmentsContainer(Lifetime lifetime, ISolution solution, ITextControl textControl, IWpfTextView view,
      IAdornmentLayer pinnableTipsAdornmentLayer = null, IAdornmentLayer exceptionHelperAdornmentLayer = null)
    {
      myLifetime = lifetime;
      mySolution = solution;
      myTextControl = textControl;
      myVSTextView = view;
      myThreading = solution.GetComponent<IShellLocks>();
      myColorCache = solution.GetComponent<ClrTypeElementPainter>();
      myLogger = Logger.GetLogger<DebugAdornmentsContainer>();
      myAdornmentLayer = view.GetAdornmentLayer(VsDebuggerVisualizerAdornmentLayer.AdornmentLayerIdentifier);
      myPinnableTipsAdornmentLayer = pinnableTipsAdornmentLayer;
      myExceptionHelperAdornmentLayer = exceptionHelperAdornmentLayer;

      var settings = solution.GetSettingsStore();
      myUseEditorTextFont = settings.GetValue((DebuggerSettings s) => s.UseEditorTextFontForEditorAdornments);
      myAddMargins = settings.GetValue((DebuggerSettings s) => s.MarginForAdornmentBackground);
      myTextProperties = view.FormattedLineSource?.DefaultTextProperties as TextFormattingRunProperties;
      myUseEditorTextFont &= myTextProperties != null;
      myEnableClearType = TextOptions.GetTextRenderingMode(view.VisualElement) == TextRenderingMode.ClearType;

      // The lines that the view lays out again lose their boxes, so they are drawn again.
      void OnLayoutChanged(object sender, TextViewLayoutChangedEventArgs args)
      {
        foreach (var line in args.NewOrReformattedLines)
          Highlight(line.Extent, myTextControl, myVSTextView);
      }
      lifetime.Bracket(() => view.LayoutChanged += OnLayoutChanged, () => view.LayoutChanged -= OnLayoutChanged);
      lifetime.OnTermination(RemoveAllAdornments);
    }

    /// <summary>
    /// A box that overlaps a pinned data tip moves right, past the tip's left edge by 100 units.
    /// </summary>
    private void CheckAndMoveAdornments(Lifetime lifetime, List<UIElement> elementsToCheck)
    {
      if (myPinnableTipsAdornmentLayer == null || !lifetime.IsAlive)
        return;

      foreach (var tip in myPinnableTipsAdornmentLayer.Elements)
      {
        if (tip.Behavior != AdornmentPositioningBehavior.TextRelative || tip.Adornment == null ||
            PresentationSource.FromVisual(tip.Adornment) == null)
          continue;

        var tipBounds = tip.Adornment.GetElementBoundsInScreenPixels();
        foreach (var element in elementsToCheck.Where(element => PresentationSource.FromVisual(element) != null))
        {
          var bounds = element.GetElementBoundsInScreenPixels();
          if (bounds.X < tipBounds.X + tipBounds.Width && tipBounds.X < bounds.X + bounds.Width &&
              bounds.Y < tipBounds.Y + tipBounds.Height && tipBounds.Y < bounds.Y + bounds.Height)
            Canvas.SetLeft(element, Canvas.GetLeft(tip.Adornment) + 100d);
        }
      }
    }

    /// <summary>
    /// A click on a link of the annotation's text runs the link; a click elsewhere runs the annotation's action at the
    /// element, such as a data tip opened under it.
    /// </summary>
    private void ConfigureHyperlinks(RichTextPresenter presenter, Annotation annotation, UIElement tagElement)
    {
      if (annotation.ClickAction == null && annotation.Hyperlinks.Count == 0)
        return;

      presenter.Cursor = Cursors.Hand;
      presenter.MouseLeftButtonUp += (sender, args) =>
      {
        var link = annotation.Hyperlinks.FirstOrDefault(hyperlink => hyperlink.Range.Contains(CharacterAt(presenter, args.GetPosition(presenter))));
        if (link != null)
          link.LinkAction?.Invoke();
        else
          annotation.ClickAction?.Invoke(tagElement);
        args.Handled = true;
      };
    }

    /// <summary>The index of the text's character at the point; -1 for none.</summary>
    private static int CharacterAt(TextBlock presenter, Point point)
    {
      var position = presenter.GetPositionFromPoint(point, false);
      return position == null ? -1 : new System.Windows.Documents.TextRange(presenter.ContentStart, position).Text.Length;
    }
  }
}
