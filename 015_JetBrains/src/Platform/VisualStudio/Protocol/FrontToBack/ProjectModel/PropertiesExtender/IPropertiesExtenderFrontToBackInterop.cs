/*
 * Extends a project item's properties. CanExtend tells whether an item qualifies, and
 * GetPropertyDescriptorArgs returns a non-null sequence of descriptor arguments. Values are read
 * and written by property name, and RunModalUIEditor opens an editor for one named property.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.ProjectModel.Search;
using JetBrains.Util.NetFX.Reflection;

namespace Platform.VisualStudio.Protocol.FrontToBack.ProjectModel.PropertiesExtender
{
  public interface IPropertiesExtenderFrontToBackInterop
  {
    bool CanExtend([NotNull] IProjectItemSearchDescriptor projectItemSearchDescriptor);
    [NotNull]
    IEnumerable<PropertyDescriptorArgs> GetPropertyDescriptorArgs([NotNull] IProjectItemSearchDescriptor projectItemSearchDescriptor);
    object GetPropertyValue([NotNull] IProjectItemSearchDescriptor projectItemSearchDescriptor, [NotNull] string propertyName);
    void SetPropertyValue([NotNull] IProjectItemSearchDescriptor projectItemSearchDescriptor, [NotNull] string propertyName, object value);

    void RunModalUIEditor([NotNull] IProjectItemSearchDescriptor projectItemSearchDescriptor, [NotNull] string propertyName);
}
}
