/*
 * A derived dialog supplies the candidate elements, the original ones, the default candidate, the
 * flags and the pattern, and this base lays them out in OnLoad, after the derived constructor has
 * run. The candidate list is owner-drawn. Each change of its selection calls UpdateFlags with the
 * chosen element, so the flags follow it. Callers read the result through SelectedCandidate,
 * GetSearchElements, SelectedSearchDomain and GetPattern. With no selection, the first two fall
 * back to the default candidate, and until OnLoad the scope falls back to the context's default
 * domain.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Help;
using JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Navigation.SearchDialogs
{
    /// <summary>
    /// The dialog of a search's properties: the element to look for among the candidates (the original elements in
    /// bold), the kinds of occurrences to find (the flags, kept in step with the chosen element by UpdateFlags) and
    /// the scope. A dialog of one kind of element gives the candidates, the flags and the pattern they make.
    /// </summary>
    public abstract class AdvancedSearchDialog : Form
    {
        public const string USAGES_KEY = "Usages";
        public const string TEXTUAL_OCCURRENCES_KEY = "TextualOccurrences";
        public const string LATE_BOUND_KEY = "LateBound";
        public const string HIDING_KEY = "Hiding";
        public const string INHERITED_MEMBERS_KEY = "InheritedMembers";
        public const string OVERLOADING_KEY = "Overloading";

        private readonly ISearchDomainContext mySearchDomainContext;
        private readonly IUIApplication myUIApplication;
        /// <summary>
        /// With OwnerDrawFixed the list paints nothing itself: DrawCandidate draws each row, and
        /// every row has the same height.
        /// </summary>
        private readonly ListBox myCandidates = new ListBox {Dock = DockStyle.Fill, DrawMode = DrawMode.OwnerDrawFixed};
        /// <summary>
        /// This stays null until OnLoad creates it, which is why SelectedSearchDomain checks it.
        /// </summary>
        private ScopeSelector myScopeSelector;

        protected AdvancedSearchDialog(ISearchDomainContext searchDomainContext, IUIApplication uiApplication, HelpSystem helpSystem)
        {
            mySearchDomainContext = searchDomainContext;
            myUIApplication = uiApplication;
            var branding = uiApplication.WindowBranding;
            branding.SetIconAndHelp(this, helpSystem, "Reference__Search_Properties");
            Text = branding.MakeWindowCaption("Search Properties");
            FormBorderStyle = FormBorderStyle.Sizable;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 360);
            myCandidates.DrawItem += DrawCandidate;
            // Setting the default selection in OnLoad raises this event as well, so the flags
            // start in step with the default candidate.
            myCandidates.SelectedIndexChanged += (sender, args) => UpdateFlags(SelectedCandidate);
        }

        protected abstract ICollection<DeclaredElementInstance> GetCandidates();

        protected abstract ICollection<DeclaredElementInstance> GetOriginalElements();

        protected abstract DeclaredElementInstance GetDefaultCandidate();

        protected abstract IList<FindFlag> GetFlags();

        public abstract SearchPattern GetPattern();

        /// <summary>Sets the flags' texts and whether they can be ticked for the chosen element.</summary>
        protected virtual void UpdateFlags(DeclaredElementInstance element)
        {
        }

        /// <summary>The chosen candidate; the default one until the list is shown.</summary>
        public DeclaredElementInstance SelectedCandidate =>
            myCandidates.SelectedItem as DeclaredElementInstance ?? GetDefaultCandidate();

        public ISearchDomain SelectedSearchDomain =>
            myScopeSelector?.SelectedSearchDomain ?? mySearchDomainContext.GetDefaultDomain(false).SearchDomain;

        public virtual ICollection<DeclaredElementInstance> GetSearchElements()
        {
            return new List<DeclaredElementInstance> {SelectedCandidate};
        }

        /// <summary>
        /// The candidates, flags and scope are laid out once the dialog's kind has filled them in its constructor.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            SuspendLayout();
            var flagsSelector = new FlagsSelector(myUIApplication) {Dock = DockStyle.Fill};
            flagsSelector.ShowFlags(GetFlags());
            myScopeSelector = new ScopeSelector(mySearchDomainContext, myUIApplication) {Dock = DockStyle.Fill};
            // The row's height is the flags' height plus 8 pixels, raised to the scope selector's
            // minimum height: flags of 120 with a minimum of 150 give 150.
            var options = new TableLayoutPanel {Dock = DockStyle.Bottom, ColumnCount = 2, Height = flagsSelector.FlagsHeight + 8};
            options.Height = System.Math.Max(options.Height, myScopeSelector.MinimumSize.Height);
            options.Controls.Add(flagsSelector, 0, 0);
            options.Controls.Add(myScopeSelector, 1, 0);
            var buttons = new FlowLayoutPanel {Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true};
            var cancelButton = new Button {Text = "Cancel", DialogResult = DialogResult.Cancel};
            var findButton = new Button {Text = "Find", DialogResult = DialogResult.OK};
            // With right-to-left flow, Cancel, which is added first, sits at the right edge and
            // Find sits to its left.
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(findButton);
            // Enter presses Find, which closes the dialog with OK, and Escape presses Cancel.
            AcceptButton = findButton;
            CancelButton = cancelButton;
            myCandidates.Items.AddRange(GetCandidates().Cast<object>().ToArray());
            // Docked controls are laid out from the last one added: the buttons take the bottom
            // edge, the options take the strip above them, and the list fills what is left.
            Controls.Add(myCandidates);
            Controls.Add(options);
            Controls.Add(buttons);
            // A default that is not among the candidates leaves nothing selected, and
            // SelectedCandidate then falls back to the default itself.
            myCandidates.SelectedItem = GetDefaultCandidate();
            ResumeLayout(true);
            base.OnLoad(e);
        }

        private void DrawCandidate(object sender, DrawItemEventArgs e)
        {
            // An index of -1 can come when an empty list is drawn, and then there is no row to
            // paint.
            if (e.Index < 0)
                return;
            var candidate = (DeclaredElementInstance) myCandidates.Items[e.Index];
            var style = new DeclaredElementPresenterStyle(NameStyle.QUALIFIED) {ShowEntityKind = EntityKindForm.NORMAL};
            var text = DeclaredElementPresenter.Format(candidate.Element.PresentationLanguage, style, candidate);
            e.DrawBackground();
            // Original elements are drawn bold. A font is made for each row and disposed right
            // after, and GetOriginalElements is called once per row.
            using (var font = GetOriginalElements().Contains(candidate) ? new Font(e.Font, FontStyle.Bold) : new Font(e.Font, e.Font.Style))
                TextRenderer.DrawText(e.Graphics, text, font, e.Bounds, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            e.DrawFocusRectangle();
        }
    }
}
