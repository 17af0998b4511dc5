// Stand-in for the IDE integration's access to Roslyn's option service of a workspace: the option values are the
// workspace's solution options (Roslyn's own); the registered options are those that the loaded Roslyn components
// declare, public static options of their types.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Options;

namespace JetBrains.Platform.VisualStudio.SinceVs14RoslynAware.Hacks
{
  public static class RoslynOptionServiceFactory
  {
    /// <summary>The option service of the workspace, or null without a workspace.</summary>
    public static IRoslynOptionService TryGetOptionService(Workspace workspace) => workspace == null ? null : new OptionService(workspace);

    private sealed class OptionService : IRoslynOptionService
    {
      private readonly Workspace myWorkspace;

      public OptionService(Workspace workspace)
      {
        myWorkspace = workspace;
      }

      public IEnumerable<IOption> GetRegisteredOptions()
      {
        var roslyn = typeof(Workspace).Assembly.GetName().Name;
        return AppDomain.CurrentDomain.GetAssemblies()
          .Where(assembly => !assembly.IsDynamic && (assembly.GetName().Name == roslyn || assembly.GetReferencedAssemblies().Any(name => name.Name == roslyn)))
          .SelectMany(assembly =>
          {
            try
            {
              return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
              return e.Types.Where(type => type != null).ToArray();
            }
          })
          .Where(type => !type.ContainsGenericParameters)
          .SelectMany(type => type.GetFields(BindingFlags.Public | BindingFlags.Static))
          .Where(field => typeof(IOption).IsAssignableFrom(field.FieldType))
          .Select(field => (IOption) field.GetValue(null))
          .Where(option => option != null)
          .Distinct()
          .ToList();
      }

      public OptionSet GetOptions() => myWorkspace.CurrentSolution.Options;

      public void SetOptions(OptionSet options) => myWorkspace.TryApplyChanges(myWorkspace.CurrentSolution.WithOptions(options));

      public T GetOption<T>(OptionKey key) => GetOptions().GetOption<T>(key);
    }
  }
}
