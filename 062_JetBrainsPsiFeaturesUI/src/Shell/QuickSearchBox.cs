/*
 * Provides a toolbar-styled search strip: a "Search:" label, a borderless text box, a filter
 * toggle button and a one-pixel separator line. Typed characters, backspace and paste reach the
 * text box through Process methods. The control shows itself only while there is search text. The
 * filter toggle's state is loaded from and saved to application-wide settings, and its events are
 * forwarded to outside listeners. Icon and colour theme changes are applied through subscriptions
 * tied to the control's lifetime.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using JetBrains.Application;
using JetBrains.Application.Settings;
using JetBrains.CommonControls;
using JetBrains.DataFlow;
using JetBrains.Application.UI.Components;
using JetBrains.CommonControls;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.UI.Icons;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Util;

namespace JetBrains.Psi.Features.UI.Shell
{
  public class QuickSearchBox : SafeUserControl
  {
    private static readonly IconId ourFilterIcon = CommonThemedIcons.Filter.Id;

    private TableLayoutPanel myLayoutPanel;
    private Panel myTextBoxPanel;
    private TextBox myTextBox;
    private Label mySearchLabel;
    private Label mySeparatorLabel;
    private CheckButton myFilterButton;
    private readonly ISettingsStore mySettingsStore;
    private bool myUseCustomSearchForeColor;

    public QuickSearchBox(IUIApplication environment) : base(environment)
    {
      mySettingsStore = Environment.Settings;

      // The controls must exist before ApplyColorTheme and FilterChecked touch them.
      InitializeComponent();

      Lifetime lt = this.DefineWinFormsLifetime();
      environment.Theming.CurrentIconTheme.Change.Advise_HasNew(lt,
                                                                () =>
                                                                  myFilterButton.Image =
                                                                  environment.Theming.Icons[ourFilterIcon].
                                                                    CurrentGdipBitmapNotSure());
      environment.Theming.ColorThemeChanged.Advise(lt, () => ApplyColorTheme(environment.Theming.GetCurrentColorTheme()));
      ApplyColorTheme(environment.Theming.GetCurrentColorTheme());

      var settingsStore = mySettingsStore.BindToContextTransient(ContextRange.ApplicationWide);
      // The setter also writes the value back to the settings store and raises FilterStateChanged
      // if the button's state changes.
      FilterChecked = settingsStore.GetValue((QuickSearchBoxSettings s) => s.FilterChecked);
    }

    private void ApplyColorTheme(ColorTheme colorTheme)
    {
      var colorTable = new ThemedColorTable(colorTheme);

      BackColor = colorTheme.GetGDIColor(ThemeColor.ToolbarBackgroundGradientMiddle);
      ForeColor = colorTheme.GetGDIColor(ThemeColor.ToolbarForeground);
      myTextBoxPanel.BackColor = colorTheme.GetGDIColor(ThemeColor.TextBoxBackground);
      myTextBox.BackColor = colorTheme.GetGDIColor(ThemeColor.TextBoxBackground);
      // A colour set through SearchForeColor survives later theme changes.
      if (!myUseCustomSearchForeColor)
        myTextBox.ForeColor = colorTheme.GetGDIColor(ThemeColor.ToolbarForeground);

      mySeparatorLabel.BackColor = colorTable.ToolStripBorder;

      myFilterButton.ColorTable = colorTable;
    }

    /// <summary>
    /// The layout has three columns: the label, the stretching text box and the button. Rows 0 and
    /// 2 each take 50 percent, so the text box in row 1 is centred vertically, and the separator in
    /// row 3 spans all columns.
    /// </summary>
    private void InitializeComponent()
    {
      myLayoutPanel = new TableLayoutPanel();
      mySearchLabel = new Label();
      myTextBoxPanel = new Panel();
      myTextBox = new TextBox();
      myFilterButton = new CheckButton();
      mySeparatorLabel = new Label();
      myLayoutPanel.SuspendLayout();
      myTextBoxPanel.SuspendLayout();
      SuspendLayout();
      //  myLayoutPanel
      myLayoutPanel.ColumnCount = 3;
      myLayoutPanel.RowCount = 4;
      myLayoutPanel.ColumnStyles.Insert(0, new ColumnStyle(SizeType.AutoSize));
      myLayoutPanel.ColumnStyles.Insert(1, new ColumnStyle(SizeType.Percent, 100f));
      myLayoutPanel.ColumnStyles.Insert(2, new ColumnStyle(SizeType.AutoSize));
      myLayoutPanel.RowStyles.Insert(0, new RowStyle(SizeType.Percent, 50f));
      myLayoutPanel.RowStyles.Insert(1, new RowStyle(SizeType.AutoSize));
      myLayoutPanel.RowStyles.Insert(2, new RowStyle(SizeType.Percent, 50f));
      myLayoutPanel.RowStyles.Insert(3, new RowStyle(SizeType.AutoSize));
      myLayoutPanel.Dock = DockStyle.Top;
      myLayoutPanel.Margin = new Padding(0);
      myLayoutPanel.AutoSize = true;
      //  mySearchLabel
      mySearchLabel.Dock = DockStyle.Left;
      mySearchLabel.TabStop = false;
      mySearchLabel.Text = "Search:";
      mySearchLabel.TextAlign = ContentAlignment.MiddleRight;
      mySearchLabel.Margin = new Padding(0, 0, 3, 0);
      mySearchLabel.AutoSize = true;
      //  myTextBoxPanel
      myTextBoxPanel.Dock = DockStyle.Top;
      myTextBoxPanel.Padding = new Padding(4, 3, 4, 2);
      myTextBoxPanel.Margin = new Padding(0);
      myTextBoxPanel.TabStop = false;
      myTextBoxPanel.AutoSize = true;
      //  myTextBox
      myTextBox.Dock = DockStyle.Top;
      myTextBox.TabIndex = 0;
      myTextBox.TextChanged += OnSearchTextChanged;
      myTextBox.BorderStyle = BorderStyle.None;
      //  myFilterButton
      myFilterButton.Dock = DockStyle.Right;
      myFilterButton.TabIndex = 1;
      myFilterButton.ToolTipText = "Show matching rows only";
      myFilterButton.Size = new Size(25, 23);
      myFilterButton.MinimumSize = new Size(25, 23);
      //  mySeparatorLabel
      mySeparatorLabel.Dock = DockStyle.Top;
      mySeparatorLabel.Margin = new Padding(0, 2, 0, 0);
      mySeparatorLabel.TabStop = false;
      mySeparatorLabel.Size = new Size(100, 1);
      //  Add to panel
      myLayoutPanel.Controls.Add(mySearchLabel, 0, 0);
      myLayoutPanel.SetRowSpan(mySearchLabel, 3);
      myTextBoxPanel.Controls.Add(myTextBox);
      myLayoutPanel.Controls.Add(myTextBoxPanel, 1, 1);
      myLayoutPanel.Controls.Add(myFilterButton, 2, 0);
      myLayoutPanel.SetRowSpan(myFilterButton, 3);
      myLayoutPanel.Controls.Add(mySeparatorLabel, 0, 3);
      myLayoutPanel.SetColumnSpan(mySeparatorLabel, 3);
      // Add to main
      Controls.Add(myLayoutPanel);
      AutoSize = true;
      myLayoutPanel.ResumeLayout(true);
      myTextBoxPanel.ResumeLayout(true);
      ResumeLayout(true);
    }

    public event EventHandler FilterStateChanged
    {
      // Subscribers are attached directly to the button, so they fire whether the change comes
      // from a click or from FilterChecked.
      add { myFilterButton.CheckedChanged += value; }
      remove { myFilterButton.CheckedChanged -= value; }
    }

    public bool FilterChecked
    {
      get { return myFilterButton.Checked; }
      set
      {
        myFilterButton.Checked = value;

        var settingsStore = mySettingsStore.BindToContextTransient(ContextRange.ApplicationWide);
        settingsStore.SetValue((QuickSearchBoxSettings s) => s.FilterChecked, value);
      }
    }

    public string SearchText
    {
      get { return myTextBox.Text; }
      set { myTextBox.Text = value; }
    }

    public Color SearchForeColor
    {
      get { return myTextBox.ForeColor; }
      set
      {
        myTextBox.ForeColor = value;
        myUseCustomSearchForeColor = true;
      }
    }

    public event EventHandler SearchTextChanged
    {
      add { myTextBox.TextChanged += value; }
      remove { myTextBox.TextChanged -= value; }
    }

    public void Process(char c)
    {
      // Appending raises TextChanged, which makes the box visible on the first character.
      myTextBox.AppendText(c.ToString(CultureInfo.CurrentCulture));
    }

    private void OnSearchTextChanged(object sender, EventArgs e)
    {
      var hasText = myTextBox.Text.Length > 0;
      // When the text is cleared while the box has focus, focus moves to the parent before the
      // control is hidden.
      if (!hasText && myTextBox.Focused)
        Parent.Focus();
      Visible = hasText;
    }

    public void Clear()
    {
      myTextBox.Clear();
    }

    public void ProcessBackspace()
    {
      // Nothing happens on empty text; otherwise only the last character is removed, for example
      // "abc" becomes "ab".
      var oldText = myTextBox.Text;
      if (oldText.Length == 0)
        return;
      myTextBox.Text = oldText.Substring(0, oldText.Length - 1);
    }

    public void ProcessPaste(string data)
    {
      // The pasted text replaces the whole search text rather than being appended, and surrounding
      // whitespace is trimmed.
      myTextBox.Text = data.Trim();
    }
  }
}
