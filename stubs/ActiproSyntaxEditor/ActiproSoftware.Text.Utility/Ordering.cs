// Stand-in for the commercial code editor's ordering of an item before or after the item of a key.
namespace ActiproSoftware.Text.Utility
{
  public class Ordering
  {
    public Ordering(string key, OrderPlacement placement)
    {
      Key = key;
      Placement = placement;
    }

    public string Key { get; }

    public OrderPlacement Placement { get; }
  }
}
