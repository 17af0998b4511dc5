// Stand-in for DevExpress's styles of drawing its controls.
namespace DevExpress.LookAndFeel
{
  public enum LookAndFeelStyle
  {
    Flat,
    Style3D
  }
}
