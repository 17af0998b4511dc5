// Stand-in for DevExpress's look and feel of its controls: the style they are drawn in, one for the application.
namespace DevExpress.LookAndFeel
{
  public class UserLookAndFeel
  {
    public static UserLookAndFeel Default { get; } = new UserLookAndFeel();

    public LookAndFeelStyle Style { get; private set; } = LookAndFeelStyle.Flat;

    public void SetFlatStyle() => Style = LookAndFeelStyle.Flat;

    public void SetStyle3D() => Style = LookAndFeelStyle.Style3D;
  }
}
