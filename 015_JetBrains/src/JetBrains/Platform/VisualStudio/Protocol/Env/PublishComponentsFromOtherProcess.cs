/*
 * Factory for TypesFromOtherProcessValueResolver instances that also collects the proxies they
 * create into one CreatedComponents set. Each TryCreateValueResolver call builds a new resolver
 * for the given container, catalog and lifetime, passing along the shell stored here, which may be
 * null. It then forwards that resolver's created components into this set.
 */
using JetBrains.Annotations;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.Parts;
using JetBrains.Collections.Viewable;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.VisualStudio.Protocol.Common;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.Env
{
  public class PublishComponentsFromOtherProcess<TAttribute> where TAttribute : PartAttribute
  {
    private readonly Lifetime myLifetime;
    private readonly ILogger myLogger;
    [CanBeNull]
    private readonly RdShell myRdShell;


    public IViewableSet<object> CreatedComponents { get; }

    public PublishComponentsFromOtherProcess(Lifetime lifetime, ILogger logger, [CanBeNull] RdShell rdShell)
    {
      myLifetime = lifetime;
      myLogger = logger;
      myRdShell = rdShell;
      CreatedComponents = new ViewableSet<object>();
    }

    public virtual IValueResolver TryCreateValueResolver(Lifetime containerLifetime, IPartCatalogSet partCatalog, IComponentContainer componentContainer)
    {
      var resolver = new TypesFromOtherProcessValueResolver<TAttribute>(containerLifetime, myLogger, partCatalog, myRdShell, componentContainer);
      // View hands each component together with its lifetime in the resolver's set. The component
      // is added here under that lifetime, so it leaves this set when it leaves the resolver's set
      // or when the container lifetime ends.
      resolver.CreatedComponents.View(containerLifetime, (componentLifetime, component) =>
      {
        CreatedComponents.Add(componentLifetime, component);
      });
      return resolver;
    }
  }
}
