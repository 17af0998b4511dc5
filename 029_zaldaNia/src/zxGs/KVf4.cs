/*
 * Wraps either a key-down event or a text-composition event in one event-args object that carries
 * a source, a key, the typed text and the modifier keys, plus a handled flag that jVfC reads and
 * uVfq sets. Key events keep the given source and leave the text empty. Text events use gVLP.zVLd
 * as the source and Key.None as the key.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace zxGs
{
    public class KVf4 : EventArgs
    {
        private readonly gVLP source;
        /// <summary>
        /// Starts false and is only changed through uVfq, so every listener sees what earlier
        /// listeners set.
        /// </summary>
        private bool handled;
        private readonly Key key;
        private readonly string text;
        private readonly ModifierKeys modifiers;

    [System.Runtime.CompilerServices.SpecialName]
    public gVLP KVf9()
    {
      return this.source;
    }

    public KVf4(gVLP eventSource, [Fxfb] KeyEventArgs args)
    {
      this.source = eventSource;
      this.key = args.Key;
      // Modifiers come from the global keyboard state at construction time, not from args, so they
      // reflect the keys held when this object is built.
      this.modifiers = System.Windows.Input.Keyboard.Modifiers;
      this.text = "";
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool jVfC()
    {
      return this.handled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void uVfq(bool value)
    {
      this.handled = value;
    }

    public KVf4([Fxfb] TextCompositionEventArgs e)
    {
      // Same global modifier read as the key constructor, so both kinds of instance report
      // modifiers the same way.
      this.modifiers = System.Windows.Input.Keyboard.Modifiers;
      this.source = gVLP.zVLd;
      this.key = System.Windows.Input.Key.None;
      this.text = e.Text;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Key cVf7()
    {
      return this.key;
    }

        [CanBeNull]
        public string MVfI => this.text;

    [System.Runtime.CompilerServices.SpecialName]
    public ModifierKeys dVfi()
    {
      return this.modifiers;
    }
  }
}
