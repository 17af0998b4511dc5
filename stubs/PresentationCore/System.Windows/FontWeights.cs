// Stand-in for WPF's font weights (PresentationCore), those the parts name.
namespace System.Windows
{
  public static class FontWeights
  {
    public static FontWeight Normal => new FontWeight(400);
  }
}
