// Stand-in for the platform's property of an attribute in a parts catalogue: its name and value.
namespace JetBrains.Application.Parts
{
  public sealed class PartCatalogueAttributeProperty
  {
    public PartCatalogueAttributeProperty(string name, object value)
    {
      Name = name;
      Value = value;
    }

    public string Name { get; }

    public object Value { get; }
  }
}
