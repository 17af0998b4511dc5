// Stand-in for the IDE integration's resolver of Visual Studio's services: the classes of the catalog marked
// WrapVsInterfaces that expose services say which are taken from Visual Studio's MEF; a service is taken from there,
// else from Visual Studio's service provider by its type.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.Catalogs;
using JetBrains.VsIntegration.Util;
using Microsoft.VisualStudio.ComponentModelHost;

namespace JetBrains.VsIntegration.Interop
{
  [ShellComponent]
  public class VsServiceProviderResolver
  {
    private readonly RawVsServiceProvider myServiceProvider;
    private readonly VsServiceMap myMap = new VsServiceMap();

    public VsServiceProviderResolver(RawVsServiceProvider serviceProvider, ShellPartCatalogSet catalogSet)
    {
      myServiceProvider = serviceProvider;
      foreach (var type in catalogSet.GetPartTypes(typeof(WrapVsInterfacesAttribute)).Where(typeof(IExposeVsServices).IsAssignableFrom))
        ((IExposeVsServices) Activator.CreateInstance(type)).Register(myMap);
    }

    /// <summary>The service of the type; null when Visual Studio has none.</summary>
    public object TryGetService(Type serviceType)
    {
      if (!myMap.IsMef(serviceType))
        return myServiceProvider.Value.GetService(serviceType);
      var componentModel = myServiceProvider.Value.GetService(typeof(SComponentModel)) as IComponentModel;
      return componentModel == null ? null : typeof(IComponentModel).GetMethod(nameof(IComponentModel.GetService))
        .MakeGenericMethod(serviceType).Invoke(componentModel, new object[0]);
    }

    /// <summary>Where the services are taken from.</summary>
    public sealed class VsServiceMap
    {
      private readonly HashSet<Type> myMefServices = new HashSet<Type>();

      /// <summary>The service is taken from Visual Studio's MEF, not its service provider.</summary>
      public void Mef<T>() => myMefServices.Add(typeof(T));

      public bool IsMef(Type serviceType) => myMefServices.Contains(serviceType);
    }
  }
}
