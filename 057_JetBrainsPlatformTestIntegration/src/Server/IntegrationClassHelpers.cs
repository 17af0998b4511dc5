/*
 * Turns serializable test descriptors back into reflection objects. BuildType loads the assembly
 * named by a TestClassInfo from a base directory and looks up the class. BuildMethodInfo calls
 * BuildType, then picks a method by name, narrowing by runtime argument types only when the name
 * is overloaded. Lookup failures surface as exceptions that carry the method, class and assembly
 * names involved.
 */
using System;
using System.Linq;
using System.Reflection;

using JetBrains.Annotations;
using JetBrains.Util;

namespace JetBrains.Platform.Test.Integration.FrameworkCommon.Server
{
  public static class IntegrationClassHelpers
  {
    [NotNull]
    private static FileSystemPath GetCodeBase([NotNull]this TestClassInfo c, [NotNull]FileSystemPath baseDirectory)
    {
      // AssemblyName is a bare file name, as set by TestClassInfo.Build; the executing assembly's
      // location is attached lazily as exception data for diagnosis.
      if (string.IsNullOrEmpty(c.AssemblyName))
      {
        var exception = new InvalidOperationException("Could not get the assembly codebase directory.");
        exception.AddData("AssemblyCodeBase", () => System.Reflection.Assembly.GetExecutingAssembly().Location);
        throw exception;
      }

      // For example, base directory "bin" plus "Foo.dll" gives "bin/Foo.dll".
      return baseDirectory / c.AssemblyName;
    } 
    
    [NotNull]
    public static MethodInfo BuildMethodInfo([NotNull]this TestMethodInfo m, [NotNull]FileSystemPath baseDirectory)
    {
      if (m == null) throw new ArgumentNullException("m");
      if (baseDirectory == null) throw new ArgumentNullException("baseDirectory");

      var type = BuildType(m.ClassInfo, baseDirectory);
      if (string.IsNullOrEmpty(m.MethodName)) throw new InvalidOperationException("Empty method name.");

      // Searches public and non-public, instance and static methods by exact name.
      var allMethodsWithTheName = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).Where(method => method.Name == m.MethodName).AsCollection();
      if (allMethodsWithTheName.IsEmpty()) throw new InvalidOperationException("Could not find any methods named " + m.MethodName.QuoteIfNeeded() + " in type " + m.ClassInfo.ClassFullName.QuoteIfNeeded() + " from assembly " + m.ClassInfo.AssemblyName.QuoteIfNeeded() + ".");

      // A unique name wins without any parameter check, so argument mismatches show up only when
      // the method is invoked.
      if (allMethodsWithTheName.IsSingle())
        return allMethodsWithTheName.Single();

      // Overloads are told apart by parameter count and by exact equality of each declared
      // parameter type with the argument's runtime type. Assignability is not considered, so a
      // parameter declared as object does not match a string argument.
      var matchedByThePassedParamters = allMethodsWithTheName.Where(method => method.GetParameters().Length == m.Parameters.Length && method.GetParameters().Select((pi, index) => pi.ParameterType == m.Parameters[index].GetType()).All(x => x)).AsCollection();
      if (matchedByThePassedParamters.IsSingle())
        return matchedByThePassedParamters.Single();

      throw new InvalidOperationException(String.Format("Could not bind the method named {0} in type {1} from assembly {2}: there're {3:N0} candidates which cannot be resolved even with parameter types.", m.MethodName.QuoteIfNeeded(), m.ClassInfo.ClassFullName.QuoteIfNeeded(), m.ClassInfo.AssemblyName.QuoteIfNeeded(), allMethodsWithTheName.Count));
    }

    [NotNull]
    public static Type BuildType([NotNull]this TestClassInfo c, [NotNull]FileSystemPath baseDirectory)
    {
      if (c == null) throw new ArgumentNullException("c");
      if (baseDirectory == null) throw new ArgumentNullException("baseDirectory");

      var codebase = GetCodeBase(c, baseDirectory);
      
      var assembly = Assembly.LoadFrom(codebase.FileAccessPath);
      if (assembly == null) throw new InvalidOperationException(String.Format("Could not load the assembly from {0}.", codebase.QuoteIfNeeded()));

      if (string.IsNullOrEmpty(c.ClassFullName)) throw new InvalidOperationException("Empty class name.");

      var type = assembly.GetType(c.ClassFullName, throwOnError: true);
      if (type == null) throw new InvalidOperationException(String.Format("Could not find type {0} in assembly {1}", c.ClassFullName.QuoteIfNeeded(), codebase.QuoteIfNeeded()));

      return type;
    }
  }
}
