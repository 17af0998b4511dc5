// Stand-in for the platform's editor of an extended property that opens a window of its own: the action opens it.
using System;
using System.ComponentModel;

namespace JetBrains.ProjectModel.PropertiesExtender
{
  public class UIPropertyDescriptorEditor : IPropertyDescriptorEditor
  {
    public UIPropertyDescriptorEditor(IProjectItem projectItem, PropertyDescriptor propertyDescriptor, Action edit)
    {
      ProjectItem = projectItem;
      PropertyDescriptor = propertyDescriptor;
      Edit = edit;
    }

    public IProjectItem ProjectItem { get; }

    public PropertyDescriptor PropertyDescriptor { get; }

    public Action Edit { get; }
  }
}
