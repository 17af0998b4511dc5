// Stand-in for the product's member that a derived type can override or implement, by its modifiers.
namespace JetBrains.MelbeTra.Psi
{
  public interface IOverridableMember : ITypeMember
  {
    bool IsAbstract { get; }

    bool IsVirtual { get; }

    bool IsOverride { get; }

    bool IsSealed { get; }
  }
}
