// Stand-in for the product's module of the code model: the target framework that its files are built for, and its name.
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.MelbeTra.Psi
{
  public interface IPsiModule
  {
    TargetFrameworkId TargetFrameworkId { get; }

    /// <summary>The module's name as the user sees it.</summary>
    string DisplayName { get; }
  }
}
