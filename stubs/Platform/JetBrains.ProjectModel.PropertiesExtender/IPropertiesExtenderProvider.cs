// Stand-in for the platform's provider of properties that the product adds to a project's item.
using System.Collections.Generic;
using System.ComponentModel;

namespace JetBrains.ProjectModel.PropertiesExtender
{
  public interface IPropertiesExtenderProvider
  {
    bool CanExtend(IProjectItem projectItem, PropertiesLocation location);

    IEnumerable<PropertyDescriptor> GetPropertyDescriptors(IProjectItem projectItem);
  }
}
