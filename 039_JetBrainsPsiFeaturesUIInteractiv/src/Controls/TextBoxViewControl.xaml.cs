/*
 * A read-only WPF view for a text box model that exposes a bindable Icon dependency property. When
 * the control loads, it copies the parent's validation-handled flag into the model. If the model
 * has a control id, the control also registers itself under a name derived from that id, so it can
 * be looked up by name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.UI.Automation;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.UIInteractive.Ide.Controls;
using JetBrains.Rider.Model.UIAutomation;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Controls
{
    [View(ViewKind.ReadOnly)]
    public partial class TextBoxViewControl : UserControl, IView<BeTextBox>
    {
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(Rider.Model.Icon), typeof(TextBoxViewControl), new PropertyMetadata(null));
        
        public TextBoxViewControl()
        {
            InitializeComponent();
            Loaded += (sender, e) =>
            {
                var model = DataContext as BeTextBox;
                // A DataContext that is not a BeTextBox leaves the control unchanged.
                if (model == null) return;
                model.HandledByParent.Value = ControlsValidation.GetValidationHandled(sender as DependencyObject);
                var controlId = model.ControlId;
                if (controlId.HasValue())
                {
                    // Dots are replaced because WPF names cannot contain them, so the id "a.b"
                    // becomes the name "a_b".
                    Name = controlId.Value.Replace(".", "_");
                    RegisterName(controlId.Value.Replace(".", "_"), this);
                }
            };    
        }
        
        [System.ComponentModel.Bindable(true)]
        public Rider.Model.Icon Icon
        {
            get { return (Rider.Model.Icon)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
        
    }
}
