/*
 * A popup with zero margin, no transparency and no drop support that terminates the lifetime
 * definition passed to its constructor when it closes, so closing it any way ends that lifetime.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using JetBrains.DataFlow;

namespace JetBrains.Diagramming.Wrapper
{
    internal class MyPopup : Popup
    {
        private readonly LifetimeDefinition myLifetimeDefinition;
        
        public MyPopup(LifetimeDefinition lifetimeDefinition)
        {
            myLifetimeDefinition = lifetimeDefinition;
            
            Margin = new Thickness(0, 0, 0, 0);
            AllowsTransparency = false;
            AllowDrop = false;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            
            // A null or already terminated definition is left alone.
            if (myLifetimeDefinition != null && !myLifetimeDefinition.IsTerminated)
            {
                myLifetimeDefinition.Terminate();
            }
        }
    }
}
