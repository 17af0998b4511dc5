/*
 * Shows a modal dialog for editing one string property of a project item. The descriptor's display
 * name and description, plus the item name, fill a StringEditorModel, which becomes the data
 * context of a StringEditorWindow owned by the main window. Only a confirmed dialog writes the
 * edited text back through the descriptor.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.ProjectModel;
using JetBrains.UI.Components;
using JetBrains.UI.StdApplicationUI;
using IWindowBrandingEx = JetBrains.UI.Components.IWindowBrandingEx;

namespace Platform.VisualStudio.Backend.ProjectModel.PropertiesExtender
{
    public class StringEditor : UITypeEditor
    {
        private readonly IProjectItem myProjectItem;
        private readonly PropertyDescriptor myPropertyDescriptor;
        private readonly IUIApplication myUIApplication;

        public StringEditor(IProjectItem projectItem, PropertyDescriptor propertyDescriptor, IUIApplication uiApplication)
        {
            myProjectItem = projectItem;
            myPropertyDescriptor = propertyDescriptor;
            myUIApplication = uiApplication;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// The context and provider arguments are ignored. The current value is read through the
        /// descriptor with a null component and shown as text, with null turned into an empty
        /// string. Cancelling or closing the dialog returns the earlier value untouched. On OK, the
        /// new text is stored first and then returned.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var previousValue = myPropertyDescriptor.GetValue(null);
            var stringEditorModel = new StringEditorModel
                                    {
                                        Title = myPropertyDescriptor.DisplayName + " for " + myProjectItem.Name,
                                        Description = myPropertyDescriptor.Description,
                                        Value = previousValue?.ToString() ?? ""
                                    };
            var stringEditorWindow = new StringEditorWindow
                                     {
                                         DataContext = stringEditorModel
                                     };
            IWindowBrandingEx.SetIcon(myUIApplication.WindowBranding, stringEditorWindow);
            // ShowDialog returns a nullable bool, so both false and null count as not confirmed.
            var dialogResult = stringEditorWindow.ShowDialog(myUIApplication.MainWindow.TryGetPrimaryWindow());
            if (dialogResult != true)
                return previousValue;
            myPropertyDescriptor.SetValue(null, stringEditorModel.Value);
            return stringEditorModel.Value;
        }
    }
}
