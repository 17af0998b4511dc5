// Stand-in for the platform's making of the tool windows' contents in a solution: the content of a descriptor's window
// is the automation (a view model, such as a nested one) named as the descriptor with Content for Descriptor, made for
// each instance opened, for its lifetime, with the solution's components, the instance and (when it asks for it) its
// descriptor.
using System;
using System.Linq;
using System.Reflection;
using JetBrains.Application.Components;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;

namespace JetBrains.Application.UI.ToolWindowManagement
{
  [SolutionComponent]
  public class ToolWindowContents
  {
    public ToolWindowContents(Lifetime lifetime, ToolWindowManager toolWindowManager, IComponentContainer solutionContainer)
    {
      foreach (var descriptor in AppDomain.CurrentDomain.GetAssemblies().Where(assembly => !assembly.IsDynamic).SelectMany(LoadableTypes)
                 .Where(IsDescriptor))
      {
        var content = descriptor.Assembly.GetType(descriptor.FullName.Substring(0, descriptor.FullName.Length - "Descriptor".Length) + "Content");
        if (content == null || !typeof(IAutomation).IsAssignableFrom(content))
          continue;
        toolWindowManager.Classes.GetItem(descriptor).RegisterInstance(lifetime, null, null, (instanceLifetime, instance) =>
        {
          var container = new ComponentContainer(instanceLifetime, content.Name).Register(instance).ChainTo(solutionContainer);
          if (content.GetConstructors().SelectMany(c => c.GetParameters()).Any(p => p.ParameterType == descriptor))
            container.Register(container.Create(descriptor));
          return container.Create(content);
        });
      }
    }

    /// <summary>False also for a type that this runtime can't lay out (WPF's, under Mono).</summary>
    private static bool IsDescriptor(Type type)
    {
      try
      {
        return typeof(ToolWindowDescriptor).IsAssignableFrom(type) && !type.IsAbstract && type.Name.EndsWith("Descriptor");
      }
      catch (TypeLoadException)
      {
        return false;
      }
    }

    private static Type[] LoadableTypes(Assembly assembly)
    {
      try
      {
        return assembly.GetTypes();
      }
      catch (ReflectionTypeLoadException exception)
      {
        return exception.Types.Where(type => type != null).ToArray();
      }
    }
  }
}
