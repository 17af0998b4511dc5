using System;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Navigation.SearchDialogs
{
    /// <summary>
    /// One kind of occurrence that a search dialog offers to look for, by its key (Expression): the text of its
    /// checkbox, whether it is ticked (Value) and whether it can be ticked now (Enabled). Any change raises Changed.
    /// </summary>
    public class FindFlag
    {
        private string myText;
        private bool myValue;
        private bool myEnabled = true;

        public FindFlag(string expression, string text)
        {
            Expression = expression;
            myText = text;
        }

        public string Expression { get; }

        public string Text
        {
            get { return myText; }
            set { Set(ref myText, value); }
        }

        public bool Value
        {
            get { return myValue; }
            set { Set(ref myValue, value); }
        }

        public bool Enabled
        {
            get { return myEnabled; }
            set { Set(ref myEnabled, value); }
        }

        public event EventHandler Changed;

        private void Set<T>(ref T field, T value)
        {
            if (Equals(field, value))
                return;
            field = value;
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
