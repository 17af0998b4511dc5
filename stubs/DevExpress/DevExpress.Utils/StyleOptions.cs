// Stand-in for DevExpress's flags of which settings of a look are used (not served).
namespace DevExpress.Utils
{
  [System.Flags]
  public enum StyleOptions
  {
    None = 0,
    StyleEnabled = 1,
    UseHorzAlignment = 2
  }
}
