/*
 * Shows an already-written export file in an embedded browser preview and lets the user save a
 * copy of it or copy its text to the clipboard. The constructor picks a save-dialog filter from
 * the export format, sets the window title and points the preview at the data file. A path typed
 * in the text box, or chosen through Browse, enables Save only when it is non-empty and has no
 * invalid characters. Save copies the data file to that path and closes the dialog with OK.
 */
using System;
using System.Windows.Forms;
using JetBrains.Application.BuildScript.Application;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Util;

namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  /// <summary>
  /// Dialog to display the exported tree.
  /// </summary>
  internal class ExportTreeViewDialog : Form
  {
    // Required visual designer variables
    private Label mySaveLabel;
    private Label myPreviewLabel;
    private TextBox myFileNameTextbox;
    private Button myBrowseButton;
    private WebBrowser myPreviewArea;
    private Button myCloseButton;
    private Button myCopyToClipboardButton;
    private Button mySaveToFileButton;
    // Required designer variable.
    private readonly System.ComponentModel.Container components;
    private readonly ExportTreeViewFormat myExportFormat;
    private readonly FileSystemPath myDataFile;
    private readonly string myDefaultTitle;
    /// <summary>
    /// Save-dialog filter chosen in the constructor from the export format and used only by Browse.
    /// </summary>
    private readonly string myFilter;

    public ExportTreeViewDialog(IWindowBranding branding, string title, ExportTreeViewFormat exportFormat, FileSystemPath dataFile)
    {
      InitializeComponent();

      switch (exportFormat)
      {
        case ExportTreeViewFormat.Xml:
          myFilter = "Xml files (*.xml)|*.xml|All files (*.*)|*.*";
          break;
        case ExportTreeViewFormat.Html:
          myFilter = "Html files (*.htm)|*.htm|All files (*.*)|*.*";
          break;
        // Any format other than Xml or Html falls back to the plain-text filter.
        default:
          myFilter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
          break;
      }
      branding.SetIcon(this);
      Text = string.Format("Export {0}", title);
      myExportFormat = exportFormat;
      myDataFile = dataFile;
      myDefaultTitle = title;

      // The preview loads the exported file straight from disk by its full path, not from a string
      // in memory.
      myPreviewArea.Navigate(dataFile.FullPath);
    }


    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if( disposing )
      {
        if(components != null)
          components.Dispose();
      }
      base.Dispose( disposing );
    }

    private void myFileNameTextbox_TextChanged(object sender, EventArgs e)
    {
      var text = myFileNameTextbox.Text;
      // Save starts disabled in the designer settings, and only this check turns it on; an empty
      // box keeps it off.
      mySaveToFileButton.Enabled = !string.IsNullOrEmpty(text) && text.IndexOfAny(FileSystemDefinition.InvalidPathChars) == -1;
    }

    private void mySaveToFileButton_Click(object sender, EventArgs e)
    {
      try
      {
        // Passing true overwrites an existing target file; a bad path or a failed copy lands in
        // the catch and leaves the dialog open.
        myDataFile.CopyFile(FileSystemPath.Parse(myFileNameTextbox.Text), true);
        DialogResult = DialogResult.OK;
        Close();
      }
      catch (Exception ex)
      {
        JetBrains.Util.MessageBox.ShowError(string.Format("Error when trying to save results to file\n{0}", ex.Message), "");
      }
    }

    private void myCopyToClipboardButton_Click(object sender, EventArgs e)
    {
      string content = myDataFile.ReadAllText();
      Clipboard.SetText(content);
    }

    private void myCloseButton_Click(object sender, EventArgs e)
    {
      // The Close button's DialogResult is Cancel, so closing this way reports Cancel to the
      // caller.
      Close();
    }

    private void myBrowseButton_Click(object sender, EventArgs e)
    {
      using (var dlg = new SaveFileDialog { Filter = myFilter })
      {
        // With an empty text box, the title passed to the constructor becomes the suggested file
        // name.
        dlg.FileName = string.IsNullOrEmpty(myFileNameTextbox.Text) ? myDefaultTitle : myFileNameTextbox.Text;
        if (dlg.ShowDialog(this) == DialogResult.OK)
        {
          // Setting Text raises TextChanged, which re-runs the check that enables Save.
          myFileNameTextbox.Text = dlg.FileName;
          mySaveToFileButton.Focus();
        }
      }
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.mySaveLabel = new System.Windows.Forms.Label();
      this.myFileNameTextbox = new System.Windows.Forms.TextBox();
      this.myBrowseButton = new System.Windows.Forms.Button();
      this.myPreviewLabel = new System.Windows.Forms.Label();
      this.myPreviewArea = new JetBrains.UI.Controls.Browser.NonSecureWebBrowser();
      this.myCloseButton = new System.Windows.Forms.Button();
      this.myCopyToClipboardButton = new System.Windows.Forms.Button();
      this.mySaveToFileButton = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // mySaveLabel
      // 
      this.mySaveLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.mySaveLabel.Location = new System.Drawing.Point(8, 11);
      this.mySaveLabel.Name = "mySaveLabel";
      this.mySaveLabel.Size = new System.Drawing.Size(342, 14);
      this.mySaveLabel.TabIndex = 0;
      this.mySaveLabel.Text = "&Save exported file as:";
      // 
      // myFileNameTextbox
      // 
      this.myFileNameTextbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.myFileNameTextbox.Location = new System.Drawing.Point(8, 26);
      this.myFileNameTextbox.Name = "myFileNameTextbox";
      this.myFileNameTextbox.Size = new System.Drawing.Size(346, 20);
      this.myFileNameTextbox.TabIndex = 1;
      this.myFileNameTextbox.TextChanged += new System.EventHandler(this.myFileNameTextbox_TextChanged);
      // 
      // myBrowseButton
      // 
      this.myBrowseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.myBrowseButton.Location = new System.Drawing.Point(360, 26);
      this.myBrowseButton.Name = "myBrowseButton";
      this.myBrowseButton.Size = new System.Drawing.Size(68, 20);
      this.myBrowseButton.TabIndex = 2;
      this.myBrowseButton.Text = "B&rowse...";
      this.myBrowseButton.Click += new System.EventHandler(this.myBrowseButton_Click);
      // 
      // myPreviewLabel
      // 
      this.myPreviewLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.myPreviewLabel.Location = new System.Drawing.Point(8, 51);
      this.myPreviewLabel.Name = "myPreviewLabel";
      this.myPreviewLabel.Size = new System.Drawing.Size(420, 14);
      this.myPreviewLabel.TabIndex = 3;
      this.myPreviewLabel.Text = "Preview:";
      this.myPreviewLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
      // 
      // myPreviewArea
      // 
      this.myPreviewArea.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.myPreviewArea.BackColor = System.Drawing.SystemColors.Window;
      this.myPreviewArea.Location = new System.Drawing.Point(8, 68);
      this.myPreviewArea.Name = "myPreviewArea";
      this.myPreviewArea.ScrollBarsEnabled = true;
      this.myPreviewArea.Size = new System.Drawing.Size(420, 254);
      this.myPreviewArea.TabIndex = 3;
      this.myPreviewArea.IsWebBrowserContextMenuEnabled = true;
      // 
      // myCloseButton
      // 
      this.myCloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.myCloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.myCloseButton.Location = new System.Drawing.Point(360, 328);
      this.myCloseButton.Name = "myCloseButton";
      this.myCloseButton.Size = new System.Drawing.Size(68, 23);
      this.myCloseButton.TabIndex = 6;
      this.myCloseButton.Text = "Close";
      this.myCloseButton.Click += new System.EventHandler(this.myCloseButton_Click);
      // 
      // myCopyToClipboardButton
      // 
      this.myCopyToClipboardButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.myCopyToClipboardButton.Location = new System.Drawing.Point(8, 328);
      this.myCopyToClipboardButton.Name = "myCopyToClipboardButton";
      this.myCopyToClipboardButton.Size = new System.Drawing.Size(104, 23);
      this.myCopyToClipboardButton.TabIndex = 5;
      this.myCopyToClipboardButton.Text = "&Copy to Clipboard";
      this.myCopyToClipboardButton.Click += new System.EventHandler(this.myCopyToClipboardButton_Click);
      // 
      // mySaveToFileButton
      // 
      this.mySaveToFileButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.mySaveToFileButton.Location = new System.Drawing.Point(282, 328);
      this.mySaveToFileButton.Name = "mySaveToFileButton";
      this.mySaveToFileButton.Size = new System.Drawing.Size(72, 23);
      this.mySaveToFileButton.TabIndex = 4;
      this.mySaveToFileButton.Text = "Save";
      this.mySaveToFileButton.Enabled = false;
      this.mySaveToFileButton.Click += new System.EventHandler(this.mySaveToFileButton_Click);
      // 
      // ExportTreeViewDialog
      // 
      this.AcceptButton = this.mySaveToFileButton;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.myCloseButton;
      this.ShowInTaskbar = false;
      this.ClientSize = new System.Drawing.Size(436, 358);
      this.MinimumSize = new System.Drawing.Size(436, 358);
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.mySaveToFileButton,
            this.myCopyToClipboardButton,
            this.myCloseButton,
            this.myPreviewArea,
            this.myFileNameTextbox,
            this.myPreviewLabel,
            this.myBrowseButton,
            this.mySaveLabel});
      this.Name = "ExportTreeViewDialog";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Export Data";
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
