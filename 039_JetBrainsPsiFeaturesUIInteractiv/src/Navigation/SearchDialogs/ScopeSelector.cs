/*
 * Lists the user-selectable search domains of a search domain context as radio buttons under a
 * bold "Scope" title, checking the one equal to the context's default domain, and reports the
 * chosen domain. Variants are added in reverse and docked to the top, where the control added last
 * sits highest, so they appear in their original order beneath the title panel, which is added
 * last.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls;
using JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation;
using JetBrains.UI.Controls.Utils;
using JetBrains.UI.Utils;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Navigation.SearchDialogs
{
    public class ScopeSelector : SafeUserControl
    {
        private readonly ISearchDomainContext mySearchDomainContext;
        private readonly List<RadioButton> myRadioButtons = new List<RadioButton>();

        public ScopeSelector(ISearchDomainContext searchDomainContext, IUIApplication environment)
            : base(environment)
        {
            mySearchDomainContext = searchDomainContext;
            using (new LayoutSuspender(this))
            {
                InitializeComponent();
            }
            // The minimum height becomes the lowest bottom edge found among the child controls.
            int radioButtonHeight = 0;
            foreach (Control control in Controls)
            {
                int lowestPoint = control.Location.Y + control.Size.Height;
                if (lowestPoint > radioButtonHeight)
                    radioButtonHeight = lowestPoint;
            }
            // Five extra pixels of left padding, matched by five extra pixels of minimum width.
            Padding = new Padding(Padding.Left + 5, Padding.Top, Padding.Right, Padding.Bottom);
            MinimumSize = new Size(MinimumSize.Width + 5, radioButtonHeight);
        }

        public JetBrains.MelbeTra.Psi.Search.ISearchDomain SelectedSearchDomain
        {
            get
            {
                foreach (RadioButton rb in myRadioButtons)
                {
                    if (rb.Checked)
                        return (JetBrains.MelbeTra.Psi.Search.ISearchDomain)rb.Tag;
                }
                // With no button checked, for example when no variant equalled the default domain,
                // the default domain is fetched again and returned.
                return mySearchDomainContext.GetDefaultDomain(false).SearchDomain;
            }
        }

        private void InitializeComponent()
        {
            AutoScaleMode = AutoScaleMode.Font;
            var currentSearchDomain = mySearchDomainContext.GetDefaultDomain(false).SearchDomain;
            var scopes = mySearchDomainContext.GetUserSelectableVariants(false);
            foreach (var scope in scopes.Reverse())
            {
                var radioButton = new RadioButton
                                      {
                                          Dock = DockStyle.Top,
                                          Text = scope.PresentableName,
                                          UseVisualStyleBackColor = true,
                                          Tag = scope.SearchDomain
                                      };
                if (scope.SearchDomain.Equals(currentSearchDomain))
                    radioButton.Checked = true;

                Controls.Add(radioButton);
                myRadioButtons.Add(radioButton);
            }
            var titlePanel = new Panel
                                 {
                                     BackColor = SystemColors.ControlLight,
                                     Dock = DockStyle.Top,
                                     Height = (int)(20 * DpiUtil.DpiVerticalFactor)
                                 };
            Controls.Add(titlePanel);
            var titleLabel = new Label
                                 {
                                     Dock = DockStyle.Fill,
                                     Text = "Scope",
                                     TextAlign = ContentAlignment.MiddleLeft
                                 };
            titleLabel.Font = new Font(titleLabel.Font, FontStyle.Bold);
            titlePanel.Controls.Add(titleLabel);
        }
    }
}
