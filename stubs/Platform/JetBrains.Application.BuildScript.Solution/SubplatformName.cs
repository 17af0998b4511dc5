// Stand-in for the platform's subplatform name: its folder relative to the product home.
using JetBrains.Util;

namespace JetBrains.Application.BuildScript.Solution
{
  public sealed class SubplatformName
  {
    public SubplatformName()
    {
      RelativePath = RelativePath.Empty;
    }

    public SubplatformName(RelativePath relativePath)
    {
      RelativePath = relativePath;
    }

    public RelativePath RelativePath { get; }

    public override bool Equals(object obj) => obj is SubplatformName other && Equals(other.RelativePath, RelativePath);

    public override int GetHashCode() => RelativePath.GetHashCode();

    public override string ToString() => RelativePath.ToString().Replace('\\', '/');
      public string QuoteIfNeeded() => ToString().QuoteIfNeeded();
}
}
