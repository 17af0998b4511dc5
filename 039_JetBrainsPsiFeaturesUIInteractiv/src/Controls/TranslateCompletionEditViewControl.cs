/*
 * Renders a text box model as a TranslateCompletionEdit. A one-way converter wraps a BeTextBox in
 * a TranslateCompletionEditModel. The view control then builds the edit box from shell components
 * and gives it the wrapped model as its data context. When the view's lifetime ends, it disposes
 * whatever completion settings the box holds at that point.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.UI.SrcView.Automation;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Controls
{
     public class FakeModelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var textBoxInterface = value as BeTextBox;
            // Anything that is not a BeTextBox, null included, converts to null.
            return textBoxInterface == null ? null : (object)new TranslateCompletionEditModel(textBoxInterface);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The conversion is one-way, so converting back always yields null.
            return null;
        }
    }

    [View(ViewKind.ReadOnly)]
    internal class TranslateCompletionEditViewControl : ViewControl<TranslateCompletionEditModel>
    {
        protected override System.Windows.UIElement OnRenderView(Lifetime lifetime, TranslateCompletionEditModel automation)
        {
            var completionpickereditcomponents = Shell.Instance.GetComponent<CompletionPickerEditComponents>();
            var iconManager = Shell.Instance.GetComponent<Application.Icons.IThemedIconManager>();
            var translateCompletionEdit = new TranslateCompletionEdit(lifetime, completionpickereditcomponents, iconManager)
            {
                DataContext = automation.Model,
            };

            // Settings are read when the lifetime ends, so the disposed settings are the ones set
            // by the latest data-context change. Read-only boxes never get settings, which is why
            // the value is checked for null.
            lifetime.AddAction(() =>
            {
                var settings = translateCompletionEdit.Settings.Value;
                if (settings != null)
                    settings.Dispose();
            });
            return translateCompletionEdit;
        }
    }

    public class TranslateCompletionEditModel : AAutomation
    {
        public BeTextBox Model { get; }

        public TranslateCompletionEditModel(BeTextBox textboxAutomation)
        {
            Model = textboxAutomation;
        }
    }
}
