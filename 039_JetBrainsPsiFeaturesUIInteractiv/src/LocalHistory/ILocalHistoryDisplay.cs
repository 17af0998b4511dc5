using System.Windows;
using System.Windows.Media;
using JetBrains.DataFlow;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  /// <summary>The brushes and code font that the history's views are drawn with, and a signal to draw them again.</summary>
  public interface ILocalHistoryDisplay
  {
    Brush WindowBackgroundBrush { get; }
    Brush PreviewBackgroundBrush { get; }
    Brush TextBrush { get; }
    Brush BorderBrush { get; }
    Brush SearchHighlightForegroundBrush { get; }
    Brush SearchHighlightBackgroundBrush { get; }
    Brush ControlBrush { get; }
    Brush RemovedBackgroundBrush { get; }
    Brush AddedBackgroundBrush { get; }
    FontFamily DefaultCodeFontFamily { get; }
    double DefaultCodeFontSize { get; }
    FontStyle DefaultCodeFontStyle { get; }
    FontWeight DefaultCodeFontWeight { get; }
    ISimpleSignal ReloadContents { get; }
  }
}
