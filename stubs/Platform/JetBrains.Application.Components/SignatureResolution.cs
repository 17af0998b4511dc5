// Stand-in for the platform's binding of a method's parameters to the components of a container: each parameter takes
// the one component or object put in of its type; an optional parameter with none takes its default.
using System;
using System.Linq;
using System.Reflection;

namespace JetBrains.Application.Components
{
  public static class SignatureResolution
  {
    public static object[] BindMethodParameters(MethodBase method, IComponentContainer container) =>
      method.GetParameters().Select(parameter =>
      {
        var values = ((System.Collections.IEnumerable) typeof(IComponentContainer).GetMethod(nameof(IComponentContainer.GetComponents))
          .MakeGenericMethod(parameter.ParameterType).Invoke(container, null)).Cast<object>().ToList();
        if (values.Count == 1)
          return values[0];
        if (values.Count == 0 && parameter.IsOptional)
          return parameter.DefaultValue;
        throw new InvalidOperationException($"The parameter {parameter.Name} of {method.DeclaringType?.Name}.{method.Name} takes one {parameter.ParameterType.Name}; the container holds {values.Count}.");
      }).ToArray();
  }
}
