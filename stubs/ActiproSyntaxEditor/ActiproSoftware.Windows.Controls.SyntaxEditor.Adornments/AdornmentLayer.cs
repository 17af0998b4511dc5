// Stand-in for the commercial code editor's layer of adornments of a view: the elements put on it, where, and by line.
using System.Collections.Generic;
using System.Windows;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Layout;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Adornments
{
  public class AdornmentLayer
  {
    public AdornmentLayer(AdornmentLayerDefinition definition)
    {
      Definition = definition;
    }

    public AdornmentLayerDefinition Definition { get; }

    public List<(UIElement Element, Point Location, ITextViewLine Line)> Adornments { get; } = new List<(UIElement, Point, ITextViewLine)>();

    public void AddAdornment(UIElement element, Point location, ITextViewLine line) => Adornments.Add((element, location, line));

    public void RemoveAllAdornments() => Adornments.Clear();
  }
}
