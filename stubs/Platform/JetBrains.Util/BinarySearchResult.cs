// Stand-in for the platform's result of a binary search: the index found, or the complement of where the item would go.
namespace JetBrains.Util
{
  public readonly struct BinarySearchResult
  {
    public BinarySearchResult(int index)
    {
      Index = index;
    }

    public int Index { get; }

    public bool IsHit => Index >= 0;

    public static implicit operator int(BinarySearchResult result) => result.Index;
  }
}
