/*
 * Names shared by both sides of the run-description exchange: the packet name, the XML element and
 * attribute names for each task description, and the type strings that tag dotMemory Unit
 * attribute entries.
 */
namespace JetBrains.MelbeTra.UnitTestRunner.dotMemoryUnit.ClientController
{
  public static class PacketConstants
  {
    public const string PacketId = "dmu-run-description";

    public const string TaskDescriptionHolderElement = "task-descriptions";
    public const string TaskDescriptionElement = "task-description";
    public const string TaskIdAttribute = "taskId";
    public const string ParentTaskIdAttribute = "parentTaskId";
    public const string AssemblyIdAttribute = "assemblyId";
    public const string NameAttribute = "name";

    public const string DmUnitAttributeElement = "attribute";
    public const string DmUnitAttributeTypeAttribute = "type";
    public const string DmUnitAttributeValueAttribute = "value";

    /// <summary>
    /// Prepended to a type name to mark an assembly-level entry rather than a test-level one.
    /// </summary>
    public const string AssemblyLevelPrefix = @"dmuaAssemblyLevel";

    public const string TypeName_AssertTrafficAttribute = "AssertTrafficAttribute";
    public const string TypeName_DotMemoryUnitAttribute = "DotMemoryUnitAttribute";
  }
}
