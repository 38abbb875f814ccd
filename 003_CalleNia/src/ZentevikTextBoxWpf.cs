/*
 * A text box that carries a label text and brush for its style to use, plus a read-only HasText
 * flag that tracks whether any text is present. Its default style is looked up by its own type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CalleNia
{
    public class ZentevikTextBoxWpf : TextBox
    {
        public static DependencyProperty LabelTextProperty;
        public static DependencyProperty LabelTextColorProperty;

        private static readonly DependencyPropertyKey hasTextPropertyKey;
        private static readonly DependencyProperty hasTextProperty;

        static ZentevikTextBoxWpf()
        {
            // Registered without metadata, so LabelText and LabelTextColor default to null.
            LabelTextProperty = DependencyProperty.Register(
                nameof(LabelText),
                typeof(string),
                typeof(ZentevikTextBoxWpf));

            LabelTextColorProperty = DependencyProperty.Register(
                nameof(LabelTextColor),
                typeof(Brush),
                typeof(ZentevikTextBoxWpf));

            // The key lets only this class write HasText. Default metadata makes it start false
            // until the text first changes.
            hasTextPropertyKey = DependencyProperty.RegisterReadOnly(
                nameof(HasText),
                typeof(bool),
                typeof(ZentevikTextBoxWpf),
                new PropertyMetadata());

            hasTextProperty = hasTextPropertyKey.DependencyProperty;

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ZentevikTextBoxWpf), new FrameworkPropertyMetadata(typeof(ZentevikTextBoxWpf)));
        }

        public bool HasText
        {
            get
            {
                return (bool)GetValue(hasTextProperty);
            }
            private set
            {
                SetValue(hasTextPropertyKey, value);
            }
        }

        public string LabelText
        {
            get
            {
                return (string)GetValue(LabelTextProperty);
            }
            set
            {
                SetValue(LabelTextProperty, value);
            }
        }

        public Brush LabelTextColor
        {
            get
            {
                return (Brush)GetValue(LabelTextColorProperty);
            }
            set
            {
                SetValue(LabelTextColorProperty, value);
            }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            // Runs after the base handler on every text change, so the flag follows each edit,
            // including clearing back to empty.
            HasText = Text.Length > 0;
        }
    }
}
