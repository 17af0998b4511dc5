// Stand-in for the platform's running products of an environment: the shell's container once it is composed.
using JetBrains.Application.Components;
using JetBrains.DataFlow;

namespace JetBrains.Application.Environment
{
  public sealed class RunningProducts
  {
    public IProperty<IComponentContainer> ShellContainerComposed { get; } = new Property<IComponentContainer>("RunningProducts.ShellContainerComposed");
  }
}
