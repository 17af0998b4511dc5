// Stand-in for the product's module of the code model: the target framework that its files are built for.
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.MelbeTra.Psi
{
  public interface IPsiModule
  {
    TargetFrameworkId TargetFrameworkId { get; }
  }
}
