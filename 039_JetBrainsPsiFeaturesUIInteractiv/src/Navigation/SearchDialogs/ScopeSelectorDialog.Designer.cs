using System.Drawing;
using System.Windows.Forms;
using JetBrains.Application.UI.Components;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Navigation.SearchDialogs
{
    partial class ScopeSelectorDialog
    {
        private Button myCancelButton;
        private Button myFindButton;
        private Panel myBackgroundPanel;
        private ScopeSelector myScopeSelector;

        private void InitializeComponent()
        {
            myFindButton = new Button();
            myCancelButton = new Button();
            myBackgroundPanel = new Panel();
            myScopeSelector = new ScopeSelector(mySearchDomainContext, myEnvironment);
            myBackgroundPanel.SuspendLayout();
            SuspendLayout();
            // 
            // myFindButton
            // 
            myFindButton.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
            myFindButton.DialogResult = DialogResult.OK;
            myFindButton.Location = new Point(191, 265);
            myFindButton.Name = "myFindButton";
            myFindButton.Size = new Size(75, 23);
            myFindButton.TabIndex = 1;
            myFindButton.Text = "Find";
            myFindButton.UseVisualStyleBackColor = true;
            // 
            // myCancelButton
            // 
            myCancelButton.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
            myCancelButton.DialogResult = DialogResult.Cancel;
            myCancelButton.Location = new Point(272, 265);
            myCancelButton.Name = "myCancelButton";
            myCancelButton.Size = new Size(75, 23);
            myCancelButton.TabIndex = 2;
            myCancelButton.Text = "Cancel";
            myCancelButton.UseVisualStyleBackColor = true;
            // 
            // myBackgroundPanel
            // 
            myBackgroundPanel.Anchor = ((AnchorStyles) (((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right))));
            myBackgroundPanel.BackColor = SystemColors.ButtonHighlight;
            myBackgroundPanel.Controls.Add(myScopeSelector);
            myBackgroundPanel.Location = new Point(0, 0);
            myBackgroundPanel.Name = "myBackgroundPanel";
            myBackgroundPanel.Padding = new Padding(2);
            myBackgroundPanel.Size = new Size(349, 262);
            myBackgroundPanel.TabIndex = 0;
            // 
            // myScopeSelector
            // 
            myScopeSelector.Anchor = ((AnchorStyles) (((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right))));
            myScopeSelector.AutoSize = true;
            myScopeSelector.BackColor = SystemColors.Control;
            myScopeSelector.Location = new Point(2, 2);
            myScopeSelector.Name = "myScopeSelector";
            myScopeSelector.Size = new Size(345, 258);
            myScopeSelector.TabIndex = 2;
            // 
            // ScopeSelectorDialog
            // 
            AcceptButton = myFindButton;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = myCancelButton;
            ClientSize = new Size(349, 291);
            Controls.Add(myBackgroundPanel);
            Controls.Add(myCancelButton);
            Controls.Add(myFindButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            myBackgroundPanel.ResumeLayout(false);
            myBackgroundPanel.PerformLayout();
            ResumeLayout(false);
        }
    }
}
