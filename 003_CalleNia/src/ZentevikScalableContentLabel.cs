/*
 * A label that resizes its font so the longest line of its text fits inside its actual size. It
 * searches one point at a time between a floor of 12 and the font size captured at first load. Its
 * string Content hides the base property and copies each value into base.Content, which the sizing
 * reads. Size changes are handled only after the first load has sized it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CalleNia
{
    public class ZentevikScalableContentLabel : Label
    {
        /// <summary>
        /// Private registration backing the string Content, with an empty string as default.
        /// </summary>
        private static readonly DependencyProperty ContentProperty = DependencyProperty.Register(
            nameof(Content),
            typeof(string),
            typeof(ZentevikPathTrimmingLabel),
            new UIPropertyMetadata(string.Empty));

        private const int MINIMUM_FONTSIZE = 12;
        private double _maxFontSize;

        public ZentevikScalableContentLabel()
        {
            Loaded += OnLoaded;
        }

        public new string Content
        {
            get
            {
                return (string)GetValue(ContentProperty);
            }
            set
            {
                SetValue(ContentProperty, value);
                // Reads the stored value back through the getter and pushes it to the base
                // property, so the label shows it and the sizing sees it.
                base.Content = Content;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Captured before the first sizing; CheckSize accepts only sizes below it. A later
            // load finds the font already sized, so the first capture stays.
            if (_maxFontSize == 0d)
            {
                _maxFontSize = FontSize;
            }
            FontSize = GetFontSizeFromSize(ActualWidth, ActualHeight);
            SizeChanged += OnSizeChanged;
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            FontSize = GetFontSizeFromSize(ActualWidth, ActualHeight);
        }

        /// <summary>
        /// Grows by one point while the longest line fits and nothing has shrunk, shrinks on a
        /// miss, and stops on the first fit after a shrink. Starting at 14 with a cap of 16: 14 and
        /// 15 fit, 16 fails the cap, and 15 fits again, returning 15.
        /// </summary>
        private double GetFontSizeFromSize(double width, double height)
        {
            if (base.Content == null)
            {
                return FontSize;
            }

            string content = base.Content.ToString();
            string assumedLongestText = string.Empty;

            // Each newline character splits separately, and the empty pieces this leaves never win
            // the longest-line scan.
            var lines = content.Split(Environment.NewLine.ToCharArray());

            for (int i = 0; i < lines.Length; i++)
            {
                var line = lines[i];
                if (line.Length > assumedLongestText.Length)
                {
                    assumedLongestText = line;
                }
            }

            content = assumedLongestText;

            bool isFitting = false;
            bool hasShrunk = false;
            double fontSize = FontSize;

            while (!isFitting && !string.IsNullOrEmpty(content))
            {
                if (CheckSize(content, fontSize, width, height))
                {
                    if (hasShrunk)
                    {
                        isFitting = true;
                    }
                    else
                    {
                        fontSize += 1d;
                    }
                }
                else
                {
                    fontSize -= 1d;
                    hasShrunk = true;
                }

                // Reaching the floor returns 12 at once, whether the text fits or not.
                if (fontSize <= MINIMUM_FONTSIZE)
                {
                    return MINIMUM_FONTSIZE;
                }
            }

            if (fontSize.Equals(FontSize))
            {
                return FontSize;
            }
            return fontSize;
        }

        private bool CheckSize(string text, double fontSize, double maxWidth, double maxHeight)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            FormattedText ft = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, FontFamily.GetTypefaces().First(), fontSize, Foreground);
            // Width and height must be strictly smaller than the label's actual size, measured
            // with the family's first typeface and the current culture.
            return ft.Width < maxWidth && ft.Height < maxHeight && fontSize < _maxFontSize;
        }
    }
}
