// Stand-in for the platform's reflection helpers.
using System;
using System.Linq.Expressions;

namespace JetBrains.Reflection
{
  public static class ReflectionExtensions
  {
    private const System.Reflection.BindingFlags AnyInstance = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;

    /// <summary>The value of the instance field or property of that name, public or not; null when the type has none.</summary>
    public static object GetFieldOrPropertyValue(this object target, string name)
    {
      for (var type = target.GetType(); type != null; type = type.BaseType)
      {
        var field = type.GetField(name, AnyInstance);
        if (field != null)
          return field.GetValue(target);
        var property = type.GetProperty(name, AnyInstance);
        if (property != null)
          return property.GetValue(target, null);
      }
      return null;
    }

    /// <summary>As GetFieldOrPropertyValue; when the type has none, or reading it fails, what happens is as the choice
    /// on an error says (thrown when none is given; else null).</summary>
    public static object GetDynamicFieldOrProperty(this object target, string name, JetBrains.Util.OnError onError = null) =>
      (onError ?? JetBrains.Util.OnError.Throw).Catch(() =>
      {
        for (var type = target.GetType(); type != null; type = type.BaseType)
          if (type.GetField(name, AnyInstance) != null || type.GetProperty(name, AnyInstance) != null)
            return target.GetFieldOrPropertyValue(name);
        throw new InvalidOperationException($"{target.GetType().Name} has no field or property {name}");
      });

    /// <summary>The type's instance field of that name, public or not; null when it has none.</summary>
    public static System.Reflection.FieldInfo TryGetField(this Type type, string name) => type.GetField(name, AnyInstance);

    /// <summary>The type's instance property of that name, public or not; null when it has none.</summary>
    public static System.Reflection.PropertyInfo TryGetProperty(this Type type, string name) => type.GetProperty(name, AnyInstance);

    /// <summary>Sets the instance field or property of that name, public or not; throws InvalidOperationException when there is none.</summary>
    public static void SetDynamicFieldOrProperty(this object target, string name, object value)
    {
      for (var type = target.GetType(); type != null; type = type.BaseType)
      {
        var field = type.GetField(name, AnyInstance);
        if (field != null)
        {
          field.SetValue(target, value);
          return;
        }
        var property = type.GetProperty(name, AnyInstance);
        if (property != null)
        {
          property.SetValue(target, value, null);
          return;
        }
      }
      throw new InvalidOperationException($"{target.GetType().Name} has no field or property {name}");
    }

    /// <summary>Calls the instance method of that name whose parameters take the arguments, public or not.</summary>
    public static object InvokeDynamicMethod(this object target, string name, params object[] args)
    {
      for (var type = target.GetType(); type != null; type = type.BaseType)
        foreach (var method in type.GetMethods(AnyInstance))
        {
          var parameters = method.GetParameters();
          if (method.Name != name || parameters.Length != args.Length)
            continue;
          var fits = true;
          for (var i = 0; i < args.Length; i++)
            fits &= args[i] == null ? !parameters[i].ParameterType.IsValueType : parameters[i].ParameterType.IsInstanceOfType(args[i]);
          if (fits)
            return method.Invoke(target, args);
        }
      throw new MissingMethodException(target.GetType().Name, name);
    }

    /// <summary>The name of the field or property that the expression reads from its parameter.</summary>
    public static string GetInstanceMemberName<T>(Expression<Func<T, object>> expression)
    {
      var body = expression.Body;
      if (body is UnaryExpression convert && convert.NodeType == ExpressionType.Convert)
        body = convert.Operand;
      if (body is MemberExpression member && member.Expression == expression.Parameters[0])
        return member.Member.Name;
      throw new ArgumentException("Expected an instance member access: " + expression, nameof(expression));
    }
  }
}
