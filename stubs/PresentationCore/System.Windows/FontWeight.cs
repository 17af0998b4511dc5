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

    /// <summary>The weight's name (Normal for 400, Bold for 700, …), else its number.</summary>
    public override string ToString() => FontWeightConverter.NameOf(Weight);
  }
}
