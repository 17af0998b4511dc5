// Stand-in for the platform's factory of editors of extended properties: a derived factory gives editors of the
// properties of the types it knows, the stand-in's none of its own.
using System.ComponentModel;

namespace JetBrains.ProjectModel.PropertiesExtender
{
  public abstract class PropertyDescriptorEditorFactory
  {
    /// <summary>Null: no editor for the property.</summary>
    protected virtual IPropertyDescriptorEditor TryCreateOtherEditor(IProjectItem projectItem, PropertyDescriptor propertyDescriptor) => null;
  }
}
