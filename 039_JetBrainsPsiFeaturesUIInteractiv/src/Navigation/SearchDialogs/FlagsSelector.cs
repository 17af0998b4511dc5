/*
 * Shows a list of FindFlag objects as a stack of checkboxes below a header panel and keeps flags
 * and checkboxes in step in both directions. ShowFlags throws away the checkboxes from any earlier
 * call and builds one per flag, placing each under the previous one and adding up the total height
 * into FlagsHeight. Ticking a box writes its state into the flag's Value, and a flag's Changed
 * event pushes its text, value and enabled state back onto its box. Either direction raises
 * FlagsChanged. myProgrammaticSet keeps SetFromFlag's own assignments from being written back into
 * the flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Navigation.SearchDialogs
{
    public partial class FlagsSelector : SafeUserControl
    {
        private int myFlagsHeight;
        /// <summary>
        /// True only while SetFromFlag runs, so CheckedChanged ignores the events that its own
        /// assignment of Checked raises.
        /// </summary>
        private bool myProgrammaticSet;

        public FlagsSelector(IUIApplication environment)
            : base(environment)
        {
            InitializeComponent();
        }

        public int FlagsHeight
        {
            get { return myFlagsHeight; }
        }

        public void ShowFlags(IList<FindFlag> flags)
        {
            // Iterates a copy because removing controls while enumerating Controls itself would
            // break the enumeration; only checkboxes are removed, so the header panel stays.
            foreach (Control c in new ArrayList(Controls))
            {
                CheckBox cb = c as CheckBox;
                if (cb != null)
                {
                    Controls.Remove(cb);
                    cb.CheckedChanged -= CheckedChanged;
                    // Disposing also fires CheckBoxDisposed, which detaches the flag's Changed
                    // handler added in the previous call.
                    cb.Dispose();
                }
            }
            // Layout starts 2 pixels below the header; with a header bottom of 20 the first box
            // sits at y=22, and each box's height is added, so FlagsHeight ends at the bottom edge
            // of the last box.
            myFlagsHeight = pnlHeader.Bottom + 2;
            foreach (FindFlag flag in flags)
            {
                CheckBox cb = new CheckBox
                                  {
                                      Location = new Point(4, myFlagsHeight),
                                      AutoSize = true,
                                      Tag = flag
                                  };
                SetFromFlag(cb, flag);
                cb.CheckedChanged += CheckedChanged;
                // The flag keeps a reference to this control through this handler until the
                // checkbox is disposed, which happens on rebuild or when this control is disposed.
                flag.Changed += FlagChanged;
                cb.Disposed += CheckBoxDisposed;
                Controls.Add(cb);
                myFlagsHeight += cb.Height;
            }
        }

        private void CheckBoxDisposed(object sender, EventArgs e)
        {
            FindFlag flag = ((Control) sender).Tag as FindFlag;
            if (flag != null) flag.Changed -= FlagChanged;
        }

        private void SetFromFlag(CheckBox cb, FindFlag flag)
        {
            myProgrammaticSet = true;
            cb.Text = flag.Text;
            // A disabled flag always shows unchecked, even when its Value is true; the flag's
            // Value itself is left alone.
            cb.Checked = flag.Value && flag.Enabled;
            cb.Enabled = flag.Enabled;
            myProgrammaticSet = false;
        }

        private void FlagChanged(object sender, EventArgs e)
        {
            FindFlag flag = (FindFlag) sender;
            foreach (Control c in Controls)
            {
                CheckBox cb = c as CheckBox;
                // Matches by reference, because each checkbox's Tag holds the exact flag it was
                // built for; flags without a box are ignored.
                if (cb != null && cb.Tag == sender)
                {
                    SetFromFlag(cb, flag);
                    OnFlagsChanged(EventArgs.Empty);
                    return;
                }
            }
        }

        public event EventHandler FlagsChanged;

        private void OnFlagsChanged(EventArgs e)
        {
            EventHandler handler = FlagsChanged;
            if (handler != null) handler(this, e);
        }

        private void CheckedChanged(object sender, EventArgs e)
        {
            if (myProgrammaticSet)
                return;

            CheckBox cb = (CheckBox) sender;
            FindFlag flag = (FindFlag) cb.Tag;
            flag.Value = cb.Checked;
            OnFlagsChanged(EventArgs.Empty);
        }
    }
}
