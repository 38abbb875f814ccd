/*
 * A button that resizes its font so the longest line of its content fits inside its actual size.
 * On load it records the starting font size as an upper cap, sizes once, and only then subscribes
 * to size changes. Each later resize repeats the search from the current font size.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CalleNia
{
    public class ZentevikScalableContentButton : Button
    {
        private const int MINIMUM_FONTSIZE = 14;
        private double _maxFontSize;

        public ZentevikScalableContentButton()
        {
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Captured before the first sizing, because CheckSize rejects any size not below it;
            // a later load finds the font already sized, so the first capture stays.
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
        /// Steps one point at a time: grows while the text fits and nothing has shrunk, shrinks on
        /// any miss, and stops at the first fit after a shrink. With a cap of 20 and a current size
        /// of 18: 18 and 19 fit, 20 fails the cap, and 19 fits again, giving 19.
        /// </summary>
        private double GetFontSizeFromSize(double width, double height)
        {
            if (Content == null)
            {
                return FontSize;
            }

            string content = Content.ToString();
            string assumedLongestText = string.Empty;

            // Each newline character splits separately, so a two-character newline leaves empty
            // pieces that never win the longest-line scan.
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

            // Empty content skips the search, and the current size is kept.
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

                // Any size at or below the floor of 14 ends the search with the floor itself, even
                // if the text still does not fit.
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

            // Measures with the family's first typeface. All three tests are strict, so a size
            // equal to the cap is rejected.
            FormattedText ft = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, FontFamily.GetTypefaces().First(), fontSize, Foreground);
            return ft.Width < maxWidth && ft.Height < maxHeight && fontSize < _maxFontSize;
        }
    }
}
