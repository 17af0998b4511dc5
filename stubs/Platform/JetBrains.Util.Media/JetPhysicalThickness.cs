// Stand-in for the platform's thickness in physical pixels, the same on each side.
namespace JetBrains.Util.Media
{
  public readonly struct JetPhysicalThickness
  {
    public JetPhysicalThickness(int uniform)
    {
      Uniform = uniform;
    }

    public int Uniform { get; }
  }
}
