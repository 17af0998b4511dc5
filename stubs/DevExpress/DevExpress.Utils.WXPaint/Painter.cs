// Stand-in for DevExpress's painter of Windows themes: whether controls are drawn with the system's visual styles.
namespace DevExpress.Utils.WXPaint
{
  public static class Painter
  {
    public static bool ThemesEnabled => System.Windows.Forms.Application.RenderWithVisualStyles;
  }
}
