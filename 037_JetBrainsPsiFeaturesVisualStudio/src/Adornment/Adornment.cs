/*
 * Models an inline debugger annotation tied to a syntax node through a pointer, together with an
 * optional debug property and a click action. The base class renders the label as the property
 * name, an equals sign and the value, using a presenter built for the resolved node.
 * CustomAdornment replaces that label with a fixed message on a given background color and never
 * reads the debug property, which it always passes as null.
 */
using System;
using System.Windows;
using JetBrains.Annotations;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.UI.RichText;
using JetBrains.Util.Media;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Adornment
{
  public class Adornment : IAdornment
  {
    protected readonly ColorTheme Theme;

    public ITreeNodePointer<ITreeNode> TreeNodePointer { get; }

    public DebugProperty2 DebugProperty { get; }

    public virtual Action<UIElement> UIAction { get; }

    public Adornment(
      [NotNull] ITreeNodePointer<ITreeNode> treeNodePointer,
      [CanBeNull] DebugProperty2 debugProperty,
      [NotNull] Action<UIElement> uiAction,
      [NotNull] ColorTheme theme)
    {
      Theme = theme;
      TreeNodePointer = treeNodePointer;
      UIAction = uiAction;
      DebugProperty = debugProperty;
    }

    public virtual Annotation ToAnnotation([NotNull] DebugPropertyPresenter presenter)
    {
      // The name and value keep the presenter's own styling; only the separator uses the theme's
      // window text color.
      var color = Theme.GetColor(ThemeColor.WindowText);

      var labelText = presenter.PresentPropertyName(DebugProperty);
      labelText.Append(" = ", TextStyle.FromForeColor(color));
      labelText.Append(presenter.PresentObjectValue(DebugProperty, false));

      // The hyperlinks collected from the rich text are copied into the annotation as an array.
      return new Annotation(labelText.Text, UIAction, labelText.Hyperlinks.ToArray());
    }

    public Annotation ToAnnotation(Lifetime lifetime, ISolution solution)
    {
      // A new presenter is built on every call, for whatever node the pointer currently resolves
      // to.
      var presenter = new DebugPropertyPresenter(lifetime, solution, TreeNodePointer.GetTreeNode(),
        new DebugPropertyPresenterColors(solution, true));
      return ToAnnotation(presenter);
    }
  }

  internal class CustomAdornment : Adornment
  {
    private readonly JetRgbaColor myColor;
    private readonly string myMessage;

    /// <summary>
    /// This overload gives the adornment a click action that does nothing.
    /// </summary>
    public CustomAdornment(
      [NotNull] ITreeNodePointer<ITreeNode> node,
      [NotNull] string message,
      JetRgbaColor color,
      [NotNull] ColorTheme theme) :
      base(node, null, _ => { }, theme)
    {
      myColor = color;
      myMessage = message;
    }

    public CustomAdornment(
      [NotNull] ITreeNodePointer<ITreeNode> node,
      [NotNull] string message,
      JetRgbaColor color,
      [NotNull] ColorTheme theme,
      [NotNull] Action<UIElement> action) :
      base(node, null, action, theme)
    {
      myColor = color;
      myMessage = message;
    }

    /// <summary>
    /// The presenter is ignored; the label depends only on the stored message and color.
    /// </summary>
    public override Annotation ToAnnotation(DebugPropertyPresenter presenter)
    {
      var style = TextStyle.FromForeColor(Theme.GetColor(ThemeColor.WindowText));
      var labelText = new Annotation(new RichText(), UIAction);
      labelText.Append(myMessage, style);
      // The background is applied after appending, so it covers the whole message.
      labelText.Text.SetBackColor(myColor);
      return labelText;
    }
  }
}
