/*
 * Serializable description of a test class: the assembly file name, the type's full name, an
 * optional object id and optional constructor arguments. The arguments are stored individually
 * wrapped in CustomSerializationContainer byte containers.
 */
using System;
using JetBrains.Annotations;
using IOFile = System.IO.File;
using System.IO;

namespace JetBrains.Platform.Test.Integration.FrameworkCommon.Server 
{
  [Serializable]
  public class TestClassInfo
  {
    [NotNull]
    public readonly string AssemblyName;
    [NotNull]
    public readonly string ClassFullName;

    [CanBeNull] 
    public readonly string ObjectId;

    [CanBeNull] 
    private object[] myConstructorParameters;
    
    /// <summary>
    /// Each read deserializes fresh copies of the arguments; null stays null in both directions.
    /// </summary>
    [CanBeNull] 
    public object[] ConstructorParameters { get { return CustomSerializationContainer.UnwrapArray(myConstructorParameters); } set { myConstructorParameters = CustomSerializationContainer.WrapArray(value); } }

    private TestClassInfo([NotNull] string assemblyName, [NotNull] string className, [CanBeNull]object[] ctorParams, [CanBeNull]string objectId)
    {
      if (assemblyName == null) throw new ArgumentNullException("assemblyName");
      if (className == null) throw new ArgumentNullException("className");

      ConstructorParameters = ctorParams;
      ObjectId = objectId;

      AssemblyName = assemblyName;
      ClassFullName = className;
    }

    [NotNull]
    public static TestClassInfo Build(Type type)
    {
      // Keeps only the file name of the code base, such as "Foo.Tests.dll", which
      // IntegrationClassHelpers resolves against a base directory.
      return new TestClassInfo(Path.GetFileName(type.Assembly.CodeBase), type.FullName, null, null);
    }
    
    [NotNull]
    public static TestClassInfo Build(Type type, object[] ctorParams, string objectId)
    {
      return new TestClassInfo(Path.GetFileName(type.Assembly.CodeBase), type.FullName, ctorParams, objectId);
    }

    public override string ToString()
    {
      // For example, "Ns.Foo @Foo.Tests.dll".
      return ClassFullName + " @" + AssemblyName;
    }
  }
}
