// Stand-in for the protocol framework's empty value of the older models, for signals and calls that carry nothing.
namespace JetBrains.Platform.RdFramework
{
  public sealed class RdVoid
  {
    public static readonly RdVoid Instance = new RdVoid();

    public override string ToString() => "void";

    /// <summary>The newer models' empty value.</summary>
    public static implicit operator JetBrains.Core.Unit(RdVoid value) => JetBrains.Core.Unit.Instance;
  }
}
