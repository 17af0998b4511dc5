// Stand-in for the platform's mixin of a host that puts the process's command line (its arguments, relative to the
// current folder) into the environment's container; a host runs it unless another mixin stands in its place.
using JetBrains.Application.Components;
using JetBrains.Application.Environment.HostParameters;
using JetBrains.Application.Hosting;
using JetBrains.Util;

namespace JetBrains.Application.Environment.Components
{
  public sealed class DefaultHostCommandLineFromProcessRuntimeHostMixin : IHaveEnvironmentComponentsHostMixin
  {
    public void Fill(ComponentContainer container, EnvironmentPartCatalogSet catalogSet)
    {
      var arguments = System.Environment.GetCommandLineArgs();
      container.Register(new HostCommandLine(FileSystemUtil.GetCurrentDirectory(), System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Skip(arguments, 1))));
    }
  }
}
