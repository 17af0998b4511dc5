// Stand-in for WPF's font weight (PresentationCore), by its OpenType weight.
namespace System.Windows
{
  public struct FontWeight
  {
    internal FontWeight(int weight)
    {
      Weight = weight;
    }

    internal int Weight { get; }
  }
}
