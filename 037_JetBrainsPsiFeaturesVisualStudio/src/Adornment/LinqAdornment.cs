/*
 * A debugger adornment that shows a fixed text in square brackets in the theme's window text
 * colour. For example, the text "3 items" shows as "[3 items]". It also carries the document range
 * and UI action given at construction.
 */
using JetBrains.Application.UI.Components.Theming;
using JetBrains.DocumentModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.UI.RichText;
using JetBrains.Util.Media;
using System;
using System.Windows;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Adornment
{
  public class LinqAdornment : Adornment
  {
    private readonly string myText;

    public DocumentRange DocumentRange1 { get; }

    public LinqAdornment(ITreeNodePointer<ITreeNode> treeNodePointer, DebugProperty2 debugProperty, Action<UIElement> uiAction, ColorTheme theme, string text, DocumentRange range)
      : base(treeNodePointer, debugProperty, uiAction, theme)
    {
      myText = text;
      DocumentRange1 = range;
    }

    public override Annotation ToAnnotation(DebugPropertyPresenter presenter)
    {
      JetRgbaColor textColor = Theme.GetColor(ThemeColor.WindowText);
      var linqAnnotation = new Annotation();
      linqAnnotation.Append("[" + myText + "]", TextStyle.FromForeColor(textColor));
      presenter.PresentObjectValue(DebugProperty, false);
      // The result is rebuilt from the bracketed text and its hyperlinks, with the base UIAction
      // attached.
      return new Annotation(linqAnnotation.Text, UIAction, linqAnnotation.Hyperlinks.ToArray());
    }
  }
}
