/*
 * Value resolver for a component container that answers only for types marked with TAttribute in
 * the part catalog, supplying a generated proxy for each on demand. Resolve first checks a
 * per-type descriptor cache, then the lazily built set of known (assembly simple name, full type
 * name) pairs, and then creates and caches an OnDemandDescriptor whose factory calls
 * CreateInstance. CreateInstance builds the proxy, records it in CreatedComponents for the
 * resolver's lifetime, and binds it to the Rd shell when the proxy is Rd-bindable. If no shell was
 * passed in, it fetches one from the container at that point.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Catalogs.Filtering;
using JetBrains.Application.Components;
using JetBrains.Application.Parts;
using JetBrains.Collections.Viewable;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Metadata.Utils;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Rd.Base;
using JetBrains.Util;
using JetBrains.Util.Concurrency;
using JetBrains.Util.dataStructures.Sources;
using JetBrains.Util.Logging;
using JetBrains.Util.Special;

namespace JetBrains.Platform.VisualStudio.Protocol.Common
{
  public class TypesFromOtherProcessValueResolver<TAttribute> : IValueResolver
    where TAttribute : PartAttribute
  {
    private readonly ILogger myLogger;

    /// <summary>Must be lazy because of potential recursion.</summary>
    [CanBeNull]
    private RdShell myRdShell;

    [NotNull]
    private readonly IComponentContainer myComponentContainer;

    /// <summary>
    /// Built on the first Resolve from the catalog and logger captured in the constructor, so the
    /// catalog is filtered once per resolver.
    /// </summary>
    private readonly LocalLazy<ImmutableHashSet<(StringSource, StringSource)>, (PartCatalog, ILogger)> myKnownTypes;
    private readonly ConcurrentDictionary<Type, IValueDescriptor> myValueDescriptors = new ConcurrentDictionary<Type, IValueDescriptor>();
    
    protected Lifetime Lifetime { get; }
    public IViewableSet<object> CreatedComponents { get; }
    
    
    // MelbeTra disable once TooManyDependencies
    public TypesFromOtherProcessValueResolver(Lifetime lifetime,
      ILogger logger,
      IPartCatalogSet partCatalog,
      [CanBeNull] RdShell rdShell,
      [NotNull] IComponentContainer componentContainer)
    {
      Lifetime = lifetime;
      myLogger = logger;
      myRdShell = rdShell;
      myComponentContainer = componentContainer;
      CreatedComponents = new ViewableSet<object>();
      myKnownTypes = new LocalLazy<ImmutableHashSet<(StringSource, StringSource)>, (PartCatalog, ILogger)>(FindInterfaces, (partCatalog.Catalog, logger));

      // Each created component is traced in a log bracket that spans its time in the set.
      CreatedComponents.View(lifetime, (b, component) =>
      {
        logger.LogBracket(b, LoggingLevel.TRACE, "Component {0}.", component.GetType().FullName);
      });
    }

    [NotNull]
    private static ImmutableHashSet<(StringSource assemblyName, StringSource fullTypeName)> FindInterfaces((PartCatalog catalog, ILogger logger) t)
    {
      var data = ImmutableHashSet<(StringSource assemblyName, StringSource fullTypeName)>.Empty.ToBuilder();
      var attr = t.catalog.ApplyFilter(CatalogAttributeFilter<TAttribute>.Instance);
      foreach (var type in attr.AllPartTypes)
        data.Add((type.Assembly.SimpleName, type.FullName));
      var result = data.ToImmutable();
      t.logger.Trace($"Known types: {result.QuoteSetIfNeeded()}.");
      return result;
    }

    public IValueDescriptor Resolve(ResolveRequest request, ValueResolveFlags flags, IValueResolveContext context)
    {
      var type = request.TypeRequest;
      if (type == null)
        return null;
      if (myValueDescriptors.TryGetValue(type, out var descriptor))
        return descriptor;
      // For example, a request for type N.T from an assembly named A resolves only if (A, N.T) was
      // among the marked part types; anything else returns null.
      if (!myKnownTypes.GetValue().Contains((type.Assembly.GetNameInfo().Name, type.FullName)))
        return null;
      try
      {
        // GetOrAdd may run the factory more than once under a race, but only one descriptor is
        // kept. The static lambda takes this as state, so no closure is allocated. An exception
        // while building the descriptor is logged and yields null, as for an unknown type.
        return myValueDescriptors.GetOrAdd(type, static (type, self) => self.CreateObjectComponentDescriptor(type), this);
      }
      catch (Exception e)
      {
        Logger.LogException("Failed to create proxy for " + type.FullName, e);
        return null;
      }
    }

    protected virtual IValueDescriptor CreateObjectComponentDescriptor(Type requestedType)
    {
      return new OnDemandDescriptor(new List<IValueRegistration> { new TypeRegistration(requestedType) }, () => CreateInstance(requestedType), myComponentContainer.Threading);
    }

    protected virtual object CreateInstance(Type requestedType)
    {
      myLogger.Trace("Creating proxy for {0}", requestedType.FullName);
      object proxy = Activator.CreateInstance(RdShellRegistrar.ProxyGenerator.CreateType(requestedType));
      // The proxy joins CreatedComponents before binding, so observers see it even if binding then
      // throws.
      CreatedComponents.Add(Lifetime, proxy);

      if (proxy is IRdBindable be)
      {
        if (myRdShell == null)
        {
          myLogger.Trace("Force create RdShell");
          // The shell is stored in the field, so later proxies reuse it without asking the
          // container again.
          myRdShell = myComponentContainer.GetComponent<RdShell>();
        }
        myRdShell.InitBind(be, Lifetime);
      }

      return proxy;
    }
  }
}
