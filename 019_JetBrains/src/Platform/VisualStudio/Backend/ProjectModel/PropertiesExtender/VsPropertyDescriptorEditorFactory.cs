/*
 * Extends the base editor factory so string properties get a modal text editor. The editor opens
 * StringEditor with the UI application needed for window branding and the dialog owner.
 */
using System.ComponentModel;
using JetBrains.Application.UI.Components;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.PropertiesExtender;

namespace Platform.VisualStudio.Backend.ProjectModel.PropertiesExtender
{
    [SolutionComponent]
    public class VsPropertyDescriptorEditorFactory : PropertyDescriptorEditorFactory
    {
        private readonly IUIApplication myUIApplication;

        public VsPropertyDescriptorEditorFactory(IUIApplication uiApplication)
        {
            myUIApplication = uiApplication;
        }

        protected override IPropertyDescriptorEditor TryCreateOtherEditor(IProjectItem projectItem, PropertyDescriptor propertyDescriptor)
        {
            // Only properties typed exactly as string are handled here; every other type goes to
            // the base factory.
            if (propertyDescriptor.PropertyType == typeof (string))
            {
                return new UIPropertyDescriptorEditor(
                    projectItem,
                    propertyDescriptor,
                    () =>
                    {
                        var editor = new StringEditor(projectItem, propertyDescriptor, myUIApplication);
                        // The return value is discarded because StringEditor stores the confirmed
                        // text itself.
                        editor.EditValue(null, null);
                    });
            }
            
            return base.TryCreateOtherEditor(projectItem, propertyDescriptor);
        }
    }
}
