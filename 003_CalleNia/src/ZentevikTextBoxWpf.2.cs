using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CalleNia
{
    public class ZentevikTextBoxWpf : TextBox
    {
        public static DependencyProperty LabelTextProperty = DependencyProperty.Register("LabelText",
            typeof(string), typeof(ZentevikTextBoxWpf));

        public static DependencyProperty LabelTextColorProperty = DependencyProperty.Register("LabelTextColor",
            typeof(Brush), typeof(ZentevikTextBoxWpf));

        //check if the Text has text
        private static readonly DependencyPropertyKey hasTextPropertyKey =
            DependencyProperty.RegisterReadOnly("HasText", typeof(bool), typeof(ZentevikTextBoxWpf),
            new PropertyMetadata());

        private static readonly DependencyProperty hasTextProperty = hasTextPropertyKey.DependencyProperty;

        static ZentevikTextBoxWpf()
        {
            // Makes the theme style keyed to this type apply instead of the TextBox style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ZentevikTextBoxWpf),
                new FrameworkPropertyMetadata(typeof(ZentevikTextBoxWpf)));
        }

        public bool HasText
        {
            get { return (bool)GetValue(hasTextProperty); }
            private set { SetValue(hasTextPropertyKey, value); }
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
                return (Brush)this.GetValue(LabelTextColorProperty);
            }
            set
            {
                this.SetValue(LabelTextColorProperty, value);
            }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            // Updated after every text change, so bindings to HasText follow edits and
            // programmatic sets.
            this.HasText = this.Text.Length != 0;
        }
    }
}
