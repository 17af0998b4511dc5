/*
 * Declares how the front end extends a project item's property grid through the back end. It
 * checks whether an item can be extended, lists its property descriptors, gets and sets a value by
 * property name, and runs a modal editor for one property.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.ProjectModel.Search;
using JetBrains.Util.NetFX.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.FrontToBack.ProjectModel.PropertiesExtender
{
  public interface IPropertiesExtenderFrontToBackInterop
  {
    bool CanExtend([NotNull] IProjectItemSearchDescriptor projectItemSearchDescriptor);

    /// <summary>
    /// Annotated never null, so an item with no extra properties yields an empty sequence, not
    /// null.
    /// </summary>
    [NotNull]
    IEnumerable<PropertyDescriptorArgs> GetPropertyDescriptorArgs([NotNull] IProjectItemSearchDescriptor projectItemSearchDescriptor);

    /// <summary>
    /// Values are untyped objects, looked up by property name.
    /// </summary>
    object GetPropertyValue([NotNull] IProjectItemSearchDescriptor projectItemSearchDescriptor, [NotNull] string propertyName);

    void SetPropertyValue([NotNull] IProjectItemSearchDescriptor projectItemSearchDescriptor, [NotNull] string propertyName, object value);
    /// <summary>
    /// Opens an editor for one property, named by the same string used by GetPropertyValue and
    /// SetPropertyValue.
    /// </summary>
    void RunModalUIEditor([NotNull] IProjectItemSearchDescriptor projectItemSearchDescriptor, [NotNull] string propertyName);
  }
}
