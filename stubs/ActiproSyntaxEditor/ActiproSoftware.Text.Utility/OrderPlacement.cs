// Stand-in for the commercial code editor's placement of an item before or after another it is ordered by.
namespace ActiproSoftware.Text.Utility
{
  public enum OrderPlacement
  {
    Before,
    After
  }
}
