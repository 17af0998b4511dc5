// Stand-in for the platform's presentation of types.
using System;
using System.Linq;

namespace JetBrains.Util.Util
{
  public static class TypeToStringEx
  {
    /// <summary>The type's name, with its namespace when qualified, and with its generic arguments when asked.</summary>
    public static string ToString(this Type type, bool qualified, bool withGenericArguments)
    {
      var name = qualified ? type.Namespace + "." + type.Name : type.Name;
      if (!type.IsGenericType)
        return name;
      name = name.Substring(0, name.IndexOf('`'));
      return withGenericArguments ? name + "<" + string.Join(", ", type.GetGenericArguments().Select(argument => argument.ToString(qualified, true))) + ">" : name;
    }
  }
}
