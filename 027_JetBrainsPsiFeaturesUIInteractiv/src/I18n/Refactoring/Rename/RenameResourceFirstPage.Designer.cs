namespace JetBrains.PsiFeatures.UIInteractive.Features.I18n.Refactoring.Rename
{
  partial class RenameResourceFirstPage
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      var lblName = new System.Windows.Forms.Label();
      this.SuspendLayout();
      //
      // lblName
      //
      lblName.AutoSize = true;
      lblName.Location = new System.Drawing.Point(13, 10);
      lblName.Name = "lblName";
      lblName.Size = new System.Drawing.Size(38, 13);
      lblName.TabIndex = 0;
      lblName.Text = "Na&me:";
      //
      // txtName
      //
      this.myTxtName.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                                                                      | System.Windows.Forms.AnchorStyles.Right)));
      this.myTxtName.Location = new System.Drawing.Point(57, 7);
      this.myTxtName.Name = "txtName";
      this.myTxtName.Size = new System.Drawing.Size(199, 20);
      this.myTxtName.TabIndex = 1;
      //
      // RenameResourceFirstPage
      //
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.myTxtName);
      this.Controls.Add(lblName);
      this.Description = "Specify a new name for the resource.";
      this.Name = "RenameResourceFirstPage";
      this.Padding = new System.Windows.Forms.Padding(10);
      this.Size = new System.Drawing.Size(311, 41);
      this.Title = "Enter resource name";
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
