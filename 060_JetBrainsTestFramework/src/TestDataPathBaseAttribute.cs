using System;
using JetBrains.Util;

namespace JetBrains.TestFramework
{
  /// <summary>
  /// Tells where the test data of the assembly's tests lie: a folder relative to the product home. Without it, the
  /// test data folder is looked up (see TestUtil.GetTestDataPathBase).
  /// </summary>
  [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
  public sealed class TestDataPathBaseAttribute : Attribute
  {
    public TestDataPathBaseAttribute(string testDataPath)
    {
      TestDataPath = RelativePath.Parse(testDataPath);
    }

    public RelativePath TestDataPath { get; }
  }
}
