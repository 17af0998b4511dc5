// Stand-in for the platform's properties of a file of a managed project: its build action, the tool that generates
// code from it, the file it depends on and the kind of its designer.
namespace JetBrains.ProjectModel.Properties
{
  public class ProjectFileProperties : IProjectFileProperties
  {
    public BuildAction BuildAction { get; set; }

    public string CustomTool { get; set; }

    public string CustomToolOutput { get; set; }

    public string CustomToolNamespace { get; set; }

    public string DependsUponName { get; set; }

    public ItemSubType SubType { get; set; }

    public bool IsDesignTimeBuildInput { get; set; }

    /// <summary>The GUID of the class of the properties.</summary>
    public System.Guid OwnerFactoryGuid => GetType().GUID;

    /// <summary>The build action, the custom tool's settings, the file depended upon, the designer's kind and whether
    /// a design-time build takes the file (what a C++ file adds is not carried).</summary>
    public void WriteProjectFileProperties(JetBrains.Serialization.UnsafeWriter writer, object context)
    {
      writer.Write((int) BuildAction);
      writer.Write(CustomTool);
      writer.Write(CustomToolOutput);
      writer.Write(CustomToolNamespace);
      writer.Write(DependsUponName);
      writer.Write((int) SubType);
      writer.Write(IsDesignTimeBuildInput);
    }

    /// <summary>Reads what WriteProjectFileProperties wrote.</summary>
    internal void ReadProjectFileProperties(JetBrains.Serialization.UnsafeReader reader)
    {
      BuildAction = (BuildAction) reader.ReadInt32();
      CustomTool = reader.ReadString();
      CustomToolOutput = reader.ReadString();
      CustomToolNamespace = reader.ReadString();
      DependsUponName = reader.ReadString();
      SubType = (ItemSubType) reader.ReadInt32();
      IsDesignTimeBuildInput = reader.ReadBoolean();
    }
  }
}
