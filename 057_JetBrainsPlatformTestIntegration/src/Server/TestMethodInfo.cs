/*
 * Serializable description of a test method: its declaring class as a TestClassInfo, its name, and
 * its arguments wrapped like TestClassInfo's constructor arguments.
 * IntegrationClassHelpers.BuildMethodInfo resolves it back to a MethodInfo.
 */
using System;
using System.Reflection;
using JetBrains.Annotations;

namespace JetBrains.Platform.Test.Integration.FrameworkCommon.Server
{
  [Serializable]
  public class TestMethodInfo
  {
    [NotNull]
    public readonly TestClassInfo ClassInfo;
    [NotNull]
    public readonly string MethodName;
    
    [CanBeNull]
    private object[] myParameters;

    [NotNull]
    public object[] Parameters { get { return CustomSerializationContainer.UnwrapArray(myParameters); } set { myParameters = CustomSerializationContainer.WrapArray(value); } }

    private TestMethodInfo([NotNull] TestClassInfo testClassInfo, [NotNull] string methodName, [CanBeNull]object[] parameters)
    {
      if (testClassInfo == null) throw new ArgumentNullException("testClassInfo");
      if (methodName == null) throw new ArgumentNullException("methodName");

      // Null arguments become an empty array here, and BuildMethodInfo compares that array by
      // length.
      Parameters = parameters ?? new object[0];
      
      ClassInfo = testClassInfo;
      MethodName = methodName;
    }

    [NotNull]
    public static TestMethodInfo Build(MethodBase methodInfo, params object[] parameters)
    {
      // The class descriptor comes from the method's declaring type.
      return new TestMethodInfo(TestClassInfo.Build(methodInfo.DeclaringType), methodInfo.Name, parameters);
    }

    public override string ToString()
    {
      return ClassInfo.ClassFullName + "." + MethodName + " @" + ClassInfo.AssemblyName;
    }
  }
}
