/*
 * For properties whose type is exactly string, supplies an editor whose action opens the
 * StringEditor dialog; every other property type falls back to the base factory's choice.
 */
using System.ComponentModel;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.UI.Components;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.PropertiesExtender;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel.PropertiesExtender
{
  [SolutionComponent(Instantiation.DemandAnyThreadUnsafe)]
  public class VsPropertyDescriptorEditorFactory : PropertyDescriptorEditorFactory
  {
    private readonly IUIApplication myUIApplication;

    public VsPropertyDescriptorEditorFactory(IUIApplication uiApplication)
    {
      myUIApplication = uiApplication;
    }

    protected override IPropertyDescriptorEditor TryCreateOtherEditor(IProjectItem projectItem,
      PropertyDescriptor propertyDescriptor)
    {
      if (propertyDescriptor.PropertyType == typeof(string))
        return new UIPropertyDescriptorEditor(projectItem, propertyDescriptor, () =>
        {
          var modalEditor = new StringEditor(projectItem, propertyDescriptor, myUIApplication);
          // The result is discarded because StringEditor writes the edited value through the
          // descriptor itself when Save is pressed.
          modalEditor.EditValue(null, null);
        });
      return base.TryCreateOtherEditor(projectItem, propertyDescriptor);
    }
  }
}
