// Stand-in for the platform's making of an object from a component container: its constructor's parameters are the
// lifetime, the arguments given (by type) and the container's components.
using System;
using System.Linq;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Components
{
  public static class FactoryComponentContainer
  {
    public static T CreateInstance<T>(Lifetime lifetime, IComponentContainer container, params object[] arguments)
    {
      var constructor = typeof(T).GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
      var values = constructor.GetParameters().Select(parameter =>
      {
        if (parameter.ParameterType == typeof(Lifetime))
          return lifetime;
        var argument = arguments.FirstOrDefault(parameter.ParameterType.IsInstanceOfType);
        if (argument != null)
          return argument;
        var getComponents = typeof(IComponentContainer).GetMethod(nameof(IComponentContainer.GetComponents)).MakeGenericMethod(parameter.ParameterType);
        return ((System.Collections.IEnumerable) getComponents.Invoke(container, null)).Cast<object>().FirstOrDefault()
               ?? throw new InvalidOperationException("No component of " + parameter.ParameterType.FullName);
      }).ToArray();
      return (T) constructor.Invoke(values);
    }
  }
}
