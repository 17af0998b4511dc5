/*
 * Lets the user edit a string property of a project item in a modal WPF dialog. StringEditor reads
 * the current value through the property descriptor and copies it into a StringEditorModel. It
 * then shows a StringEditorWindow that edits that model, and writes the model's value back through
 * the descriptor only when the dialog closes with Save.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Controls;
using JetBrains.Application;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Commands;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.ProjectModel;
using JetBrains.UI.Extensions;
using JetBrains.UI.StdApplicationUI;
using JetBrains.UI.Components;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel.PropertiesExtender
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

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      // The value argument is ignored, and the current value is read from the descriptor with a
      // null component. A null value becomes "" in the model.
      var originalValue = myPropertyDescriptor.GetValue(null);

      var model = new StringEditorModel
      {
        Title = myPropertyDescriptor.DisplayName + " for " + myProjectItem.Name,
        Description = myPropertyDescriptor.Description,
        Value = originalValue != null ? originalValue.ToString() : ""
      };

      var stringEditorWindow = new StringEditorWindow(model);
      myUIApplication.WindowBranding.SetIcon(stringEditorWindow);
      var dialogResult =
        ShellWindowUtil.ShowDialog(stringEditorWindow,
          myUIApplication.MainWindow.TryGetPrimaryWindow());
      // ShowDialog returns true only when the Save command sets DialogResult. Cancel or closing
      // the window yields false, which leaves the property untouched and returns the original
      // value.
      if (dialogResult.HasValue && dialogResult.Value)
      {
        // Save always writes, even with unchanged text. A property that was null and is saved
        // untouched becomes "".
        myPropertyDescriptor.SetValue(null, model.Value);
        return model.Value;
      }

      return originalValue;
    }
  }

  /// <summary>
  /// Carries the title, description and text into the window, and carries the text back out; Value
  /// changes only when Save is pressed.
  /// </summary>
  public class StringEditorModel
  {
    public string Title { get; set; }
    public string Description { get; set; }
    public string Value { get; set; }
  }

  public class StringEditorWindow : System.Windows.Window
  {
    public StringEditorWindow(StringEditorModel model)
    {
      Title = model.Title;
      Height = 350;
      Width = 525;
      MinHeight = 350;
      MinWidth = 500;

      WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;

      // Children dock in the order they are added, and LastChildFill gives the remaining space to
      // the last child. The button row must therefore be added before mainContent so the editing
      // area fills what is left.
      var content = new DockPanel {LastChildFill = true};
      Content = content;

      var buttons = new StackPanel {Orientation = System.Windows.Controls.Orientation.Horizontal, HorizontalAlignment = System.Windows.HorizontalAlignment.Right}
        .Dock(Dock.Bottom);
      content.AddChild(buttons);
      var button = new System.Windows.Controls.Button
      {
        Width = 75,
        Height = 23,
        Margin = new System.Windows.Thickness(6),
        Content = "_Save",
        IsDefault = true
      };
      buttons.AddChild(button);
      buttons.AddChild(new System.Windows.Controls.Button
      {
        Width = 75,
        Height = 23,
        Margin = new System.Windows.Thickness(6),
        Content = "Cancel",
        IsCancel = true
      });

      var mainContent = new DockPanel {LastChildFill = true};
      content.AddChild(mainContent);

      mainContent.AddChild(new TextBlock
      {
        Margin = new System.Windows.Thickness(6),
        TextWrapping = System.Windows.TextWrapping.Wrap,
        Text = model.Description
      }.Dock(Dock.Top));

      // With AcceptsReturn set, Enter inserts a new line in the text box instead of pressing the
      // default Save button.
      var txt = new TextBox
      {
        AcceptsReturn = true,
        Margin = new System.Windows.Thickness(6),
        Text = model.Value
      };
      mainContent.AddChild(txt);

      // Copies the text into the model before setting DialogResult. Setting DialogResult closes
      // the dialog and makes ShowDialog return true.
      button.Command = new DelegateCommand(
        () =>
        {
          model.Value = txt.Text;
          DialogResult = true;
        });

      System.Windows.Input.FocusManager.SetFocusedElement(this, txt);
    }
  }
}
