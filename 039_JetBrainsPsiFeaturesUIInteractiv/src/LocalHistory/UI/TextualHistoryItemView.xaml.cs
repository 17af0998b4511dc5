/*
 * Code-behind that renders an array of diff fragments as stacked blocks of code-font text, styled
 * from the display's fonts and brushes. The constructor sets the background and calls
 * BuildViewForMultipleFragments, which builds one vertical panel per fragment and appends it to
 * ScrollableContainer. Each panel holds a gray bold header naming the line range and the kind of
 * change. Below it come the context lines, the removed and added lines on colored backgrounds, and
 * a trailing blank line.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Textual;
using JetBrains.Util.Diff;
using TextRange = JetBrains.Util.TextRange;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.UI
{
  /// <summary>
  /// Interaction logic for TextualHistoryItemView.xaml
  /// </summary>
  public partial class TextualHistoryItemView
  {
    public TextualHistoryItemView(TextDiffFragment[] fragments, ILocalHistoryDisplay display)
    {
      InitializeComponent();
      Background = display.ControlBrush;
      // This needs InitializeComponent to have run first, since the fragments are added to
      // ScrollableContainer from the XAML.
      BuildViewForMultipleFragments(display, fragments);
    }

    /// <summary>
    /// Appends rather than replaces, so calling it again after construction adds the new fragments
    /// below the existing ones; an empty array adds nothing.
    /// </summary>
    public void BuildViewForMultipleFragments(ILocalHistoryDisplay display, TextDiffFragment[] fragments)
    {
      // Add the difference views for each fragment
      foreach (var fragment in fragments)
      {
        FrameworkElement fragmentView = BuildViewForSingleFragment(fragment, display);
        ScrollableContainer.Children.Add(fragmentView);
      }
    }

    private FrameworkElement BuildViewForSingleFragment(TextDiffFragment fragment, ILocalHistoryDisplay display)
    {
      // For example, a Modified fragment with LinesBefore [x], OldLines [a], NewLines [b] and no
      // LinesAfter yields these rows: header, "  x", " -a", " +b", then the blank line.
      var viewPanel = new StackPanel
      {
        Orientation = Orientation.Vertical,
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Stretch,
        Margin = new Thickness(2),
        Background = display.PreviewBackgroundBrush
      };
      // First line gives information about the line ranges and the changes
      AddHeader(fragment, display, viewPanel);
      // Then we add lines before the change
      AddLines(fragment.LinesBefore, display, viewPanel, new SolidColorBrush(Colors.Transparent), "  ");
      // And the actual change, colorized to show what has been removed/added
      AddDifference(fragment, display, viewPanel);
      // And lines after the change
      AddLines(fragment.LinesAfter, display, viewPanel, new SolidColorBrush(Colors.Transparent), "  ");
      // Add an empty line for spacing
      var emptyLine = new TextBlock(new Run(string.Empty))
      {
        HorizontalAlignment = HorizontalAlignment.Left,
        VerticalAlignment = VerticalAlignment.Center
      };
      viewPanel.Children.Add(emptyLine);
      return viewPanel;
    }

    private static void AddHeader(TextDiffFragment fragment, ILocalHistoryDisplay display, StackPanel container)
    {
      // For inserted fragments the header reports NewRange; every other kind, including deleted,
      // reports OldRange.
      TextRange range = fragment.FragmentType == DiffFragmentType.Inserted
        ? fragment.NewRange
        : fragment.OldRange;

      // A range one unit long is treated as a single line, e.g. StartOffset 4, EndOffset 5 gives
      // "Line 5 was modified"; 4 to 7 gives "Lines 5 to 7 were modified".
      bool isSingleLine = range.EndOffset - range.StartOffset == 1;
      string firstPart = "Line" + (isSingleLine ? string.Empty : "s");
      // Ranges are read as a zero-based start and an exclusive end, so the start is shown plus one
      // and the end is shown as is.
      string secondPart = isSingleLine
        ? range.EndOffset.ToString()
        : string.Format("{0} to {1}", range.StartOffset + 1, range.EndOffset);

      string thirdPart = isSingleLine ? "was" : "were";
      string fourthPart;
      switch (fragment.FragmentType)
      {
        case DiffFragmentType.NotChanged:
          fourthPart = "not changed";
          break;
        case DiffFragmentType.Inserted:
          fourthPart = "added";
          break;
        case DiffFragmentType.Deleted:
          fourthPart = "deleted";
          break;
        case DiffFragmentType.Modified:
          fourthPart = "modified";
          break;
        default:
          // A fragment type outside these four stops the view build with an exception.
          throw new ArgumentOutOfRangeException();
      }

      var header = string.Format("{0} {1} {2} {3}", firstPart, secondPart, thirdPart, fourthPart);

      var headerTextBlock = new TextBlock
      {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Top,
        TextWrapping = TextWrapping.WrapWithOverflow,
        Background = new SolidColorBrush(Colors.Transparent),
        Margin = new Thickness(2),
      };
      headerTextBlock.Inlines.Add(
        new Bold(
          new Run(header)
          {
            Foreground = new SolidColorBrush(Colors.Gray),
            FontFamily = display.DefaultCodeFontFamily,
            FontSize = display.DefaultCodeFontSize,
            FontStyle = display.DefaultCodeFontStyle,
            FontWeight = display.DefaultCodeFontWeight
          })
        );
      // The trailing line break adds space below the header before the first code line.
      headerTextBlock.Inlines.Add(new LineBreak());
      container.Children.Add(headerTextBlock);
    }

    private static void AddLines(string[] lines, ILocalHistoryDisplay display, StackPanel container, Brush backgroundBrush,
      string paddingText)
    {
      // Nothing is added for an empty array.
      if (lines.Length == 0)
        return;

      for (int i = 0; i < lines.Length; i++)
      {
        // Each line is its own horizontal panel, whose background brush colors the whole row.
        var linePanel = new StackPanel
        {
          Orientation = Orientation.Horizontal,
          HorizontalAlignment = HorizontalAlignment.Stretch,
          VerticalAlignment = VerticalAlignment.Top,
          Background = backgroundBrush
        };
        // The left block is the marker column: two spaces for context lines and " -" or " +" for
        // changed ones. All markers are two characters wide, so line text starts at the same
        // column when the code font is fixed-width.
        var leftBlock = new TextBlock(
          new Run(paddingText)
          {
            Foreground = display.TextBrush,
            FontFamily = display.DefaultCodeFontFamily,
            FontSize = display.DefaultCodeFontSize,
            FontStyle = display.DefaultCodeFontStyle,
            FontWeight = display.DefaultCodeFontWeight
          })
        {
          HorizontalAlignment = HorizontalAlignment.Left,
          VerticalAlignment = VerticalAlignment.Center,
          Background = new SolidColorBrush(Colors.Transparent),
        };

        linePanel.Children.Add(leftBlock);
        var rightBlock = new TextBlock
        {
          HorizontalAlignment = HorizontalAlignment.Stretch,
          VerticalAlignment = VerticalAlignment.Center,
          TextWrapping = TextWrapping.WrapWithOverflow,
          Background = new SolidColorBrush(Colors.Transparent),
          Margin = new Thickness(2),
        };

        string currentLine = lines[i];
        rightBlock.Inlines.Add(
          new Run(currentLine)
          {
            Foreground = display.TextBrush,
            FontFamily = display.DefaultCodeFontFamily,
            FontSize = display.DefaultCodeFontSize,
            FontStyle = display.DefaultCodeFontStyle,
            FontWeight = display.DefaultCodeFontWeight
          });
        linePanel.Children.Add(rightBlock);

        container.Children.Add(linePanel);
      }
    }

    private static void AddDifference(TextDiffFragment fragment, ILocalHistoryDisplay display, StackPanel container)
    {
      // Removed lines are always drawn before added ones, so a modification appears as the old
      // block followed by the new block.
      AddLines(fragment.OldLines, display, container, display.RemovedBackgroundBrush, " -");
      AddLines(fragment.NewLines, display, container, display.AddedBackgroundBrush, " +");
    }
  }
}
