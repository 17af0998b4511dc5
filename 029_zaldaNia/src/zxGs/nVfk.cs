/*
 * Represents one state belonging to the EVfP instance stored in XVfp, holding a tag, an enabled
 * flag, chains of enter and exit handlers, and links to other nVfk and xV8z objects that other
 * code fills in. Handlers are added and removed with lock-free compare-exchange loops. HVfA runs
 * the enter chain and MVfT runs the exit chain, and both pass the target state first and the
 * source state second.
 */
namespace zxGs
{
    internal sealed class nVfk
    {
        internal EVfP XVfp;
        private bool enabled = true;
        private object tag;
        private lVLw enterAction;
        private CViQ exitAction;
        internal nVfk CVfX;
        internal nVfk PVfD;
        internal xV8z wVfm;
        internal xV8z eVfs;
        internal xV8z aVfn;
        internal xV8z bVfF;

    [System.Runtime.CompilerServices.SpecialName]
    public object a()
    {
      return this.tag;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void a(object value)
    {
      this.tag = value;
    }

    /// <summary>
    /// Combines the new handler with the chain it read and publishes the result only if the field
    /// still holds that chain. If another thread changed the field in between, the loop retries
    /// with the newer value, so concurrent additions are not lost.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void a(lVLw value)
    {
      lVLw current = this.enterAction;
      lVLw expected;
      do
      {
        expected = current;
        lVLw combined = (lVLw) System.Delegate.Combine((System.Delegate) expected, (System.Delegate) value);
        current = System.Threading.Interlocked.CompareExchange<lVLw>(ref this.enterAction, combined, expected);
      }
      while ((object) current != (object) expected);
    }

    /// <summary>
    /// Same retry loop for removal. Removing a handler that is not present leaves the chain
    /// unchanged, and removing the last one sets the field to null.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void b(lVLw value)
    {
      lVLw current = this.enterAction;
      lVLw expected;
      do
      {
        expected = current;
        lVLw remaining = (lVLw) System.Delegate.Remove((System.Delegate) expected, (System.Delegate) value);
        current = System.Threading.Interlocked.CompareExchange<lVLw>(ref this.enterAction, remaining, expected);
      }
      while ((object) current != (object) expected);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void a(CViQ value)
    {
      CViQ current = this.exitAction;
      CViQ expected;
      do
      {
        expected = current;
        CViQ combined = (CViQ) System.Delegate.Combine((System.Delegate) expected, (System.Delegate) value);
        current = System.Threading.Interlocked.CompareExchange<CViQ>(ref this.exitAction, combined, expected);
      }
      while ((object) current != (object) expected);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void b(CViQ value)
    {
      CViQ current = this.exitAction;
      CViQ expected;
      do
      {
        expected = current;
        CViQ remaining = (CViQ) System.Delegate.Remove((System.Delegate) expected, (System.Delegate) value);
        current = System.Threading.Interlocked.CompareExchange<CViQ>(ref this.exitAction, remaining, expected);
      }
      while ((object) current != (object) expected);
    }

        public override string ToString()
        {
            // A null tag concatenates as an empty string, giving "State ".
            return "State " + tag;
        }

        /// <summary>
        /// A null action leaves the enter chain empty.
        /// </summary>
        internal nVfk(EVfP fsm, lVLw action)
    {
      this.XVfp = fsm;
      if (action == null)
        return;
      this.a(action);
    }

    /// <summary>
    /// The enabled flag is not checked by HVfA or MVfT here; callers decide what it means.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public bool b()
    {
      return this.enabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void a(bool value)
    {
      this.enabled = value;
    }

    internal void HVfA(nVfk from)
    {
      if (this.enterAction == null)
        return;
      // Enter handlers get (this, from): the state being entered first, then the state being left.
      this.enterAction(this, from);
    }

    internal void MVfT(nVfk to)
    {
      if (this.exitAction == null)
        return;
      // Exit handlers get (to, this): the target first, then this state being left, the same order
      // as the enter call.
      this.exitAction(to, this);
    }
  }
}
