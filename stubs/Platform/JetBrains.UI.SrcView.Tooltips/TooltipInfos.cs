// Stand-in for the platform's making of tooltips: a text's tooltip over the whole of a control or over an area of it.
using System.Windows.Forms;
using JetBrains.Application.UI.Tooltips;
using JetBrains.Util.Media;

namespace JetBrains.UI.SrcView.Tooltips
{
  public static class TooltipInfos
  {
    public static Text FromText(string text) => new Text(text);

    public sealed class Text
    {
      private readonly string myText;

      public Text(string text) => myText = text;

      public ITooltipInfo FromArea(Control control) => new Info(myText, new JetPhysicalRect(0, 0, control.Width, control.Height));

      public ITooltipInfo FromArea(JetPhysicalRect area, Control control) => new Info(myText, area);
    }

    private sealed class Info : ITooltipInfo
    {
      public Info(string text, JetPhysicalRect area)
      {
        Text = text;
        Area = area;
      }

      public string Text { get; }

      public JetPhysicalRect Area { get; }
    }
  }
}
