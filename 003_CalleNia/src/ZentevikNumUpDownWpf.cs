/*
 * Numeric up/down control: a TextBox subclass that works on a text box and two repeat buttons
 * taken from its template, not on its own text. OnApplyTemplate wires the parts and seeds the text
 * box with a clamped default when its text is not all digits. Each edit of the text box is
 * checked, and the buttons step the value by one inside Minimum..Maximum. Text that cannot become
 * an Int32 is replaced with DefaultValue.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CalleNia
{
    /// <summary>
    /// Templates should supply these named parts. Each is fetched with an as-cast and skipped when
    /// absent, so any of them may be missing; the buttons step only a text box that is there.
    /// </summary>
    [TemplatePart(Name = TextBoxPartName, Type = typeof(TextBox))]
    [TemplatePart(Name = IncrementButtonPartName, Type = typeof(RepeatButton))]
    [TemplatePart(Name = DecrementButtonPartName, Type = typeof(RepeatButton))]
    public class ZentevikNumUpDownWpf : TextBox
    {
        /// <summary>
        /// Metadata defaults give a range of 0 to 2 and a DefaultValue of 0 until these properties
        /// are set.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(int), typeof(ZentevikNumUpDownWpf), new UIPropertyMetadata(2));
        public static readonly DependencyProperty DefaultValueProperty =
            DependencyProperty.Register("DefaultValue", typeof(int), typeof(ZentevikNumUpDownWpf), new UIPropertyMetadata(0));
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(int), typeof(ZentevikNumUpDownWpf), new UIPropertyMetadata(0));

        private const string TextBoxPartName = "PART_TextBox";
        private const string IncrementButtonPartName = "PART_IncrementButton";
        private const string DecrementButtonPartName = "PART_DecrementButton";
        /// <summary>
        /// The key stays private, so only this class can write HasText; outside code reads it
        /// through hasTextProperty.
        /// </summary>
        private static DependencyPropertyKey hasTextPropertyKey;
        private static DependencyProperty hasTextProperty;
        private TextBox textBox;
        private RepeatButton incrementButton;
        private RepeatButton decrementButton;

        static ZentevikNumUpDownWpf()
        {
            hasTextPropertyKey = DependencyProperty.RegisterReadOnly("HasText", typeof(bool),
                                  typeof(ZentevikNumUpDownWpf),
                                  new PropertyMetadata());
            hasTextProperty = hasTextPropertyKey.DependencyProperty;

            // Makes the control use the style keyed by its own type, which is where the named
            // parts are expected to come from.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ZentevikNumUpDownWpf), new FrameworkPropertyMetadata(typeof(ZentevikNumUpDownWpf)));
        }

        public bool HasText
        {
            get { return (bool)GetValue(hasTextProperty); }
            private set { SetValue(hasTextPropertyKey, value); }
        }

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public int DefaultValue
        {
            get { return (int)GetValue(DefaultValueProperty); }
            set { SetValue(DefaultValueProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            textBox = GetTemplateChild(TextBoxPartName) as TextBox;

            if (textBox != null)
            {
                textBox.TextChanged += TextBox_TextChanged;

                // Runs after the TextChanged hook, so the seeded default goes through the same
                // range check; with the default range and DefaultValue 0, empty text becomes "0".
                if (!IsTextNumeric())
                {
                    textBox.Text = GetDefaultValue().ToString();
                }
            }

            incrementButton = GetTemplateChild(IncrementButtonPartName) as RepeatButton;

            // Both click handlers dereference textBox, so they are attached only when that part
            // exists too.
            if (incrementButton != null && textBox != null)
            {
                incrementButton.Click += IncrementButton_Click;
            }

            decrementButton = GetTemplateChild(DecrementButtonPartName) as RepeatButton;

            if (decrementButton != null && textBox != null)
            {
                decrementButton.Click += DecrementButton_Click;
            }
        }
        /// <summary>
        /// Clamps DefaultValue into Minimum..Maximum and writes the clamped value back to the
        /// property. Example: Minimum 0, Maximum 2, DefaultValue 5 returns 2 and sets DefaultValue
        /// to 2. The Minimum test runs first, so if Minimum exceeds Maximum the result is Minimum.
        /// </summary>
        private int GetDefaultValue()
        {
            int defaultValue = default;
            if (DefaultValue <= Minimum)
            {
                defaultValue = Minimum;
                DefaultValue = Minimum;
            }
            else if (DefaultValue >= Maximum)
            {
                defaultValue = Maximum;
                DefaultValue = Maximum;
            }
            else
            {
                defaultValue = DefaultValue;
            }
            return defaultValue;
        }
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Reads this control's own inherited Text, not the template text box's.
            HasText = Text.Length > 0;

            // A minus sign or any other non-number character makes the text fail, so it is wiped;
            // empty text is treated the same way.
            if (IsTextNumeric() == false)
            {
                textBox.Text = string.Empty;
                return;
            }

            try
            {
                // Writing a bound into textBox.Text raises this handler again, and that pass finds
                // the value in range and changes nothing. Example: Maximum 2 and typed "7" becomes
                // "2".
                int value = Convert.ToInt32(textBox.Text);
                if (value > Maximum)
                {
                    textBox.Text = Maximum.ToString();
                }
                else if (value < Minimum)
                {
                    textBox.Text = Minimum.ToString();
                }
            }
            catch (OverflowException)
            {
                // An all-digit string too long for Int32, such as "99999999999", lands here; the
                // raw DefaultValue is written and the next pass clamps it if it is out of range.
                textBox.Text = DefaultValue.ToString();
            }
            catch (FormatException)
            {
                // char.IsNumber accepts Unicode number characters beyond 0-9, such as fractions,
                // which Convert.ToInt32 rejects.
                textBox.Text = DefaultValue.ToString();
            }
        }

        private bool IsTextNumeric()
        {
            if (!string.IsNullOrEmpty(textBox.Text))
            {
                return textBox.Text.All(c => char.IsNumber(c));
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Adds one only for values from Minimum up to but not including Maximum, so the result
        /// never passes Maximum; values at or above Maximum are set to Maximum and those below
        /// Minimum to Minimum. With range 0 to 2, "1" becomes "2" and "2" stays "2".
        /// </summary>
        private void IncrementButton_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(textBox.Text))
            {
                try
                {
                    int currentValue = Convert.ToInt32(textBox.Text);

                    if (currentValue < Maximum && currentValue >= Minimum)
                    {
                        textBox.Text = Convert.ToString(currentValue + 1);
                    }
                    else
                    {
                        if (currentValue >= Maximum)
                        {
                            textBox.Text = Maximum.ToString();
                        }
                        else if (currentValue < Minimum)
                        {
                            textBox.Text = Minimum.ToString();
                        }
                    }
                }
                catch (OverflowException)
                {
                    textBox.Text = DefaultValue.ToString();
                }
                catch (FormatException)
                {
                    textBox.Text = DefaultValue.ToString();
                }
            }
            else
            {
                textBox.Text = string.Empty;
            }
        }

        /// <summary>
        /// Mirrors the increment: subtracts one only for values above Minimum up to Maximum, so
        /// with range 0 to 2, "1" becomes "0" and "0" stays at Minimum; values above Maximum snap
        /// to Maximum.
        /// </summary>
        private void DecrementButton_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(textBox.Text))
            {
                try
                {
                    int currentValue = Convert.ToInt32(textBox.Text);

                    if (currentValue <= Maximum && currentValue > Minimum)
                    {
                        textBox.Text = Convert.ToString(currentValue - 1);
                    }
                    else
                    {
                        if (currentValue > Maximum)
                        {
                            textBox.Text = Maximum.ToString();
                        }
                        else if (currentValue <= Minimum)
                        {
                            textBox.Text = Minimum.ToString();
                        }
                    }
                }
                catch (OverflowException)
                {
                    textBox.Text = DefaultValue.ToString();
                }
                catch (FormatException)
                {
                    textBox.Text = DefaultValue.ToString();
                }
            }
            else
            {
                textBox.Text = string.Empty;
            }
        }
    }
}
