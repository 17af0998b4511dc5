// Stand-in for DevExpress's horizontal alignment of a cell's content (not served).
namespace DevExpress.Utils
{
  public enum HorzAlignment
  {
    Default,
    Near,
    Center,
    Far
  }
}
