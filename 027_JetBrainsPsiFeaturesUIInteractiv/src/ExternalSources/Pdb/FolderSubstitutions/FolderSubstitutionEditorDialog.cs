/*
 * A modal WinForms dialog that edits one folder substitution. The constructor fills the source and
 * target text boxes from an existing value. The two browse buttons can fill the boxes through a
 * folder picker. Every text change decides whether OK is enabled. After the dialog closes, the
 * caller reads FolderSubstitution, which builds a new value from the boxes and the original
 * enabled flag.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.BuildScript.Application;
using JetBrains.MelbeTra.Feature.Services.ExternalSources.Pdb;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Components;

namespace JetBrains.PsiFeatures.UIInteractive.Features.ExternalSources.Pdb.FolderSubstitutions
{
  public class FolderSubstitutionEditorDialog : Form
  {
    private readonly Container components;
    /// <summary>
    /// The dialog never edits this flag; it is kept so FolderSubstitution hands it back unchanged.
    /// </summary>
    private readonly bool myInitialEnabled;
    private Button myBrowseSourceButton;
    private Button myBrowseTargetButton;
    private Button myCancelButton;
    private Label myLabel1;
    private Label myLabel2;
    private Button myOkButton;
    private TextBox mySourceFolderTextBox;
    private TextBox myTargetFolderTextBox;

    public FolderSubstitutionEditorDialog(FolderSubstitution initial)
    {
      InitializeComponent();
      // This runs after InitializeComponent, so the loaded folders replace the designer's
      // placeholder source text.
      InitializeControls(initial.SourceFolder, initial.TargetFolder);
      myInitialEnabled = initial.Enabled;

      Shell.Instance.GetComponent<IWindowBranding>().SetIcon(this);

      // Sets OK's state explicitly, because assigning text equal to what a box already holds
      // raises no TextChanged. For example, an empty initial target leaves OK disabled.
      OnTextChanged(null, EventArgs.Empty);
    }

    public FolderSubstitution FolderSubstitution
    {
      get
      {
        // Each read builds a fresh value from whatever the boxes hold at that moment.
        return new FolderSubstitution(mySourceFolderTextBox.Text, myTargetFolderTextBox.Text, myInitialEnabled);
      }
    }

    private void InitializeControls(string sourceFolder, string targetFolder)
    {
      mySourceFolderTextBox.Text = sourceFolder;
      myTargetFolderTextBox.Text = targetFolder;
    }

    private void OnBrowseTargetClick(object sender, EventArgs e)
    {
      var folderDialog = new FolderBrowserDialog
      {
        RootFolder = System.Environment.SpecialFolder.MyComputer
      };

      // The picker starts at the current folder only when the box has text; otherwise it opens at
      // the My Computer root.
      if (myTargetFolderTextBox.Text != "")
        folderDialog.SelectedPath = myTargetFolderTextBox.Text;
      folderDialog.Description = "Select the target directory";

      DialogResult result = folderDialog.ShowDialog();

      if (result == DialogResult.OK)
      {
        myTargetFolderTextBox.Text = folderDialog.SelectedPath;
        // Mirrors the chosen folder into an empty source box. Picking a target while the source is
        // empty fills both boxes and enables OK.
        if(mySourceFolderTextBox.Text == "")
          mySourceFolderTextBox.Text = myTargetFolderTextBox.Text;
      }
    }

    private void OnBrowseSourceClick(object sender, EventArgs e)
    {
      var folderDialog = new FolderBrowserDialog
      {
        RootFolder = System.Environment.SpecialFolder.MyComputer
      };

      if (mySourceFolderTextBox.Text != "")
        folderDialog.SelectedPath = mySourceFolderTextBox.Text;
      folderDialog.Description = "Select the source directory";

      DialogResult result = folderDialog.ShowDialog();

      if (result == DialogResult.OK)
      {
        mySourceFolderTextBox.Text = folderDialog.SelectedPath;
        // This is the same mirroring as the target handler, in the other direction.
        if (myTargetFolderTextBox.Text == "")
          myTargetFolderTextBox.Text = mySourceFolderTextBox.Text;
      }
    }

    /// <summary>
    /// Returns true when any argument is null or empty; whitespace-only text counts as filled.
    /// </summary>
    private static bool IsExistEmpty(params string[] s)
    {
      return s.Any(string.IsNullOrEmpty);
    }

    private void OnTextChanged(object sender, EventArgs e)
    {
      // The OK button closes the dialog with DialogResult.OK, so disabling it stops either folder
      // from being accepted empty.
      myOkButton.Enabled = !IsExistEmpty(myTargetFolderTextBox.Text,
                                         mySourceFolderTextBox.Text);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.mySourceFolderTextBox = new System.Windows.Forms.TextBox();
      this.myLabel1 = new System.Windows.Forms.Label();
      this.myLabel2 = new System.Windows.Forms.Label();
      this.myTargetFolderTextBox = new System.Windows.Forms.TextBox();
      this.myOkButton = new System.Windows.Forms.Button();
      this.myCancelButton = new System.Windows.Forms.Button();
      this.myBrowseTargetButton = new System.Windows.Forms.Button();
      this.myBrowseSourceButton = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // mySourceFolderTextBox
      // 
      this.mySourceFolderTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.mySourceFolderTextBox.Location = new System.Drawing.Point(14, 32);
      this.mySourceFolderTextBox.Name = "mySourceFolderTextBox";
      this.mySourceFolderTextBox.Size = new System.Drawing.Size(377, 20);
      this.mySourceFolderTextBox.TabIndex = 0;
      this.mySourceFolderTextBox.Text = "Noname";
      this.mySourceFolderTextBox.TextChanged += new System.EventHandler(this.OnTextChanged);
      // 
      // myLabel1
      // 
      this.myLabel1.Location = new System.Drawing.Point(14, 16);
      this.myLabel1.Name = "myLabel1";
      this.myLabel1.Size = new System.Drawing.Size(170, 14);
      this.myLabel1.TabIndex = 1;
      this.myLabel1.Text = "Source Folder:";
      // 
      // myLabel2
      // 
      this.myLabel2.Location = new System.Drawing.Point(14, 64);
      this.myLabel2.Name = "myLabel2";
      this.myLabel2.Size = new System.Drawing.Size(352, 14);
      this.myLabel2.TabIndex = 2;
      this.myLabel2.Text = "Target Folder:";
      // 
      // myTargetFolderTextBox
      // 
      this.myTargetFolderTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.myTargetFolderTextBox.Location = new System.Drawing.Point(14, 80);
      this.myTargetFolderTextBox.Name = "myTargetFolderTextBox";
      this.myTargetFolderTextBox.Size = new System.Drawing.Size(377, 20);
      this.myTargetFolderTextBox.TabIndex = 3;
      this.myTargetFolderTextBox.TextChanged += new System.EventHandler(this.OnTextChanged);
      // 
      // myOkButton
      // 
      this.myOkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.myOkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.myOkButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.myOkButton.Location = new System.Drawing.Point(204, 111);
      this.myOkButton.Name = "myOkButton";
      this.myOkButton.Size = new System.Drawing.Size(100, 24);
      this.myOkButton.TabIndex = 4;
      this.myOkButton.Text = "OK";
      // 
      // myCancelButton
      // 
      this.myCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.myCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.myCancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.myCancelButton.Location = new System.Drawing.Point(312, 111);
      this.myCancelButton.Name = "myCancelButton";
      this.myCancelButton.Size = new System.Drawing.Size(100, 24);
      this.myCancelButton.TabIndex = 5;
      this.myCancelButton.Text = "Cancel";
      // 
      // myBrowseTargetButton
      // 
      this.myBrowseTargetButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.myBrowseTargetButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.myBrowseTargetButton.Location = new System.Drawing.Point(391, 80);
      this.myBrowseTargetButton.Name = "myBrowseTargetButton";
      this.myBrowseTargetButton.Size = new System.Drawing.Size(21, 20);
      this.myBrowseTargetButton.TabIndex = 6;
      this.myBrowseTargetButton.Text = "...";
      this.myBrowseTargetButton.Click += new System.EventHandler(this.OnBrowseTargetClick);
      // 
      // myBrowseSourceButton
      // 
      this.myBrowseSourceButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.myBrowseSourceButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.myBrowseSourceButton.Location = new System.Drawing.Point(391, 32);
      this.myBrowseSourceButton.Name = "myBrowseSourceButton";
      this.myBrowseSourceButton.Size = new System.Drawing.Size(21, 20);
      this.myBrowseSourceButton.TabIndex = 7;
      this.myBrowseSourceButton.Text = "...";
      this.myBrowseSourceButton.Click += new System.EventHandler(this.OnBrowseSourceClick);
      // 
      // FolderSubstitutionEditorDialog
      // 
      this.AcceptButton = this.myOkButton;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.myCancelButton;
      this.ClientSize = new System.Drawing.Size(422, 142);
      this.Controls.Add(this.myBrowseSourceButton);
      this.Controls.Add(this.myBrowseTargetButton);
      this.Controls.Add(this.myCancelButton);
      this.Controls.Add(this.myOkButton);
      this.Controls.Add(this.myTargetFolderTextBox);
      this.Controls.Add(this.mySourceFolderTextBox);
      this.Controls.Add(this.myLabel2);
      this.Controls.Add(this.myLabel1);
      this.MaximizeBox = false;
      this.MaximumSize = new System.Drawing.Size(1000, 181);
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(243, 181);
      this.Name = "FolderSubstitutionEditorDialog";
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Edit folder substitution";
      this.ResumeLayout(false);
      this.PerformLayout();

    }
  }
}
