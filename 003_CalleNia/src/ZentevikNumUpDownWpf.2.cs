namespace CalleNia
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// Numeric box that keeps its inner PART_TextBox text between Minimum and Maximum, with the two
    /// buttons stepping it by one; any template part may be absent.
    /// </summary>
    [TemplatePart(Name = "PART_TextBox", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_IncrementButton", Type = typeof(RepeatButton))]
    [TemplatePart(Name = "PART_DecrementButton", Type = typeof(RepeatButton))]
    public class ZentevikNumUpDownWpf : System.Windows.Controls.TextBox
    {
        #region Constant Fields
        /// <summary>
        /// These names must match the TemplatePart attributes and the element names in the
        /// control's style.
        /// </summary>
        private const string TextBox = "PART_TextBox";   
        private const string IncrementButton = "PART_IncrementButton";
        private const string DecrementButton = "PART_DecrementButton";

        public static readonly DependencyProperty MaximumProperty;
        public static readonly DependencyProperty DefaultValueProperty;
        public static readonly DependencyProperty MinimumProperty;
        

        private static DependencyPropertyKey hasTextPropertyKey;
        private static DependencyProperty hasTextProperty;

        #endregion

        #region Instance Fields

        private System.Windows.Controls.TextBox textBox;
        private RepeatButton incrementButton;
        private RepeatButton decrementButton;

        #endregion

        #region constructor

        static ZentevikNumUpDownWpf() {
            MaximumProperty = DependencyProperty.Register("Maximum", typeof(int), typeof(ZentevikNumUpDownWpf), new UIPropertyMetadata(100));
            DefaultValueProperty = DependencyProperty.Register("DefaultValue", typeof(int), typeof(ZentevikNumUpDownWpf), new UIPropertyMetadata(0));
            // HasText is read-only to callers; only the private setter holds the key that writes
            // it.
            hasTextPropertyKey = DependencyProperty.RegisterReadOnly("HasText", typeof(bool), typeof(ZentevikNumUpDownWpf), new PropertyMetadata());
            MinimumProperty = DependencyProperty.Register("Minimum", typeof(int), typeof(ZentevikNumUpDownWpf), new UIPropertyMetadata(0));
            // Without this the control takes the plain TextBox style and finds none of its parts.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ZentevikNumUpDownWpf), new FrameworkPropertyMetadata(typeof(ZentevikNumUpDownWpf)));
            hasTextProperty = hasTextPropertyKey.DependencyProperty;
        }

        public ZentevikNumUpDownWpf()
        {

        }

        #endregion
        #region Properties
        public bool HasText
        {
            get
            {
                return (bool)this.GetValue(hasTextProperty);
            }
            private set
            {
                this.SetValue(hasTextPropertyKey, value);
            }
       
        }
        /// <remarks>Convenience accessor for Maximum DP.</remarks>
        public int Maximum
        {
            get
            {
                return (int)GetValue(MaximumProperty);
            }
            set
            {
                SetValue(MaximumProperty, value);
            }
        }

        /// <remarks>Convenience accessor for Minimum DP.</remarks>
        public int Minimum
        {
            get
            {
                return (int)GetValue(MinimumProperty);
            }
            set
            {
                SetValue(MinimumProperty, value);
            }
        }
        public int DefaultValue
        {
            get
            {
                return (int)GetValue(DefaultValueProperty);
            }
            set
            {
                SetValue(DefaultValueProperty, value);
            }
        }
        #endregion
        #region Instance Methods
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            textBox = this.GetTemplateChild(TextBox) as TextBox;
            if (this.textBox != null)
            {
                textBox.TextChanged += SetHasText;
                // Empty or non-digit text is replaced by DefaultValue clamped into range, so 150
                // with a 0 to 100 range shows 100.
                if (!isNumberOnly())
                {
                    textBox.Text = IsMinMaxValue().ToString();
                }
            }
            incrementButton = this.GetTemplateChild(IncrementButton) as RepeatButton;
            if (this.incrementButton != null)
            {
                this.incrementButton.Click += incrementButton_Click;
            }
            decrementButton = this.GetTemplateChild(DecrementButton) as RepeatButton;
            if (this.decrementButton != null)
            {
                this.decrementButton.Click += decrementButton_Click;
            }          
        }
        /// <summary>
        /// Clamps DefaultValue into range and writes the result back to DefaultValue; Minimum is
        /// checked first, so if Minimum exceeds Maximum the result is Minimum.
        /// </summary>
        private int IsMinMaxValue()
        {
            int value;
            if (DefaultValue <= Minimum)
            {
                DefaultValue = Minimum;
                return DefaultValue = Minimum;
            }
            else if (DefaultValue >= Maximum)
            {
                value = Maximum;
                return DefaultValue = Maximum;
            }
            else
                return value = DefaultValue;
        }
        private void SetHasText(object sender, TextChangedEventArgs e)
        {
            // HasText follows this control's own Text, not the inner box's.
            this.HasText = this.Text.Length > 0;
            // Digits-only text is clamped to Minimum or Maximum; setting Text here raises
            // TextChanged again, which then finds an in-range value.
            if (isNumberOnly()) {
                try
                {
                    int currentvalue = Convert.ToInt32(this.textBox.Text);
                    if (currentvalue <= Maximum )
                    {
                        if (currentvalue >= Minimum)
                        {
                            
                        }
                        else
                        {
                            this.textBox.Text = Minimum.ToString();
                        }
                    }
                    else
                    {
                        this.textBox.Text = Maximum.ToString();
                    }
                }
                catch (OverflowException)
                {
                    // More digits than an int holds falls back to DefaultValue, which is not
                    // clamped here.
                    this.textBox.Text = this.DefaultValue.ToString();
                }
                catch (FormatException)
                { this.textBox.Text = this.DefaultValue.ToString(); }
                return;
            }
            // Any other text, including a minus sign or spaces, empties the box.
            this.textBox.Text = string.Empty;
        }
        private bool isNumberOnly() {
            if (!string.IsNullOrEmpty(textBox.Text))
            {
                // Char.IsNumber also accepts Unicode numerals outside 0 to 9 that Convert.ToInt32
                // rejects; those end in the FormatException branch.
                return textBox.Text.All(c => Char.IsNumber(c));
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Out-of-range values snap to the nearer bound instead of stepping: with 0 to 100, 99
        /// becomes 100 and 100 stays 100. The +1 cannot overflow because the value is below
        /// Maximum.
        /// </summary>
        private void incrementButton_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(textBox.Text))
            {
                try
                {
                    int currentvalue = Convert.ToInt32(textBox.Text);
                    if (currentvalue >= Maximum)
                    {
                        this.textBox.Text = Maximum.ToString();
                    }
                    else if (currentvalue < Minimum)
                    {
                        this.textBox.Text = Minimum.ToString();
                    }
                    else
                    {
                        this.textBox.Text = Convert.ToString(currentvalue + 1);
                    }
                }
                catch (OverflowException)
                {
                    this.textBox.Text = this.DefaultValue.ToString();
                }
                catch (FormatException)
                { this.textBox.Text = this.DefaultValue.ToString(); }
            }
            else
            {
                this.textBox.Text = string.Empty;
            }
        }
        /// <summary>
        /// Mirror of increment: 1 becomes 0 and 0 stays 0; the -1 cannot overflow because the value
        /// is above Minimum.
        /// </summary>
        private void decrementButton_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(textBox.Text))
            {
                try
                {
                    int currentvalue = Convert.ToInt32(textBox.Text);
                    if (currentvalue > Maximum)
                    {
                        this.textBox.Text = Maximum.ToString();
                    }
                    else if (currentvalue <= Minimum)
                    {
                        this.textBox.Text = Minimum.ToString();
                    }
                    else
                    {
                        this.textBox.Text = Convert.ToString(currentvalue - 1);
                    }
                }
                catch (OverflowException)
                {
                    this.textBox.Text = this.DefaultValue.ToString();
                }
                catch (FormatException)
                { this.textBox.Text = this.DefaultValue.ToString(); }
            }
            else
            {
                this.textBox.Text = string.Empty;
            }
        }
        #endregion
    }
}
