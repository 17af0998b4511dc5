/*
 * Collects the solution's reflection-bound protocol extensions and reports, by type name, whether
 * each one is currently connected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Application.Components;
using JetBrains.ProjectModel;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend
{
  public static class RdDiagnosticsUtil
  {
    public static string GetBindableTypeName(Type type)
    {
      return ReflectionRdActivator.GetTypeName(type);
    }

    public static async Task<IEnumerable<RdExtReflectionBindableBase>> GetAllExtsAsync(this ISolution solution)
    {
      var components = await solution.GetComponentsAsync<RdExtReflectionBindableBase>();

      // Components created by container extenders are gathered too, keeping only those that are
      // protocol extensions.
      var extenderComponents = (await solution.GetComponentsAsync<IComponentContainerExtender>())
        .SelectMany(e => e.CreatedComponents)
        .OfType<RdExtReflectionBindableBase>();

      // Extender-created components come first in the result, followed by the directly resolved
      // ones.
      return extenderComponents.Concat(components);
    }

    public static async Task<IDictionary<string, bool>> QueryAllExtsAsync(ISolution solution)
    {
      // Keys come from the type name, so two extensions that share a type name make ToDictionary
      // throw ArgumentException.
      return (await GetAllExtsAsync(solution)).ToDictionary(component => GetBindableTypeName(component.GetType()), component => component.Connected.Value);
    }
  }
}
