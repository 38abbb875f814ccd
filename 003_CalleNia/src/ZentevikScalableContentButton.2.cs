using System;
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

        /// <summary>
        /// initializes a <see cref="ZentevikScalableContentButton"/>
        /// </summary>
        public ZentevikScalableContentButton()
        {
            this.Loaded += this.OnTextBlockLoaded;
        }

        #region Handlers
        private void OnTextBlockLoaded(object sender, RoutedEventArgs e)
        {
            // Captured before the first recalculation overwrites FontSize. TextFits rejects any
            // size at or above this value, so the font can never grow past the size set at load
            // time.
            this._maxFontSize = this.FontSize;
            this.FontSize = this.GetFontSize(this.ActualWidth, this.ActualHeight);
            // Subscribed only after load so that _maxFontSize is set before any resize
            // recalculates.
            SizeChanged += this.OnTextBlockSizeChanged;
        }

        private void OnTextBlockSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.FontSize = this.GetFontSize(this.ActualWidth, this.ActualHeight);
        }
        #endregion

        /// <summary>
        /// calculates a font size based on label with and height
        /// </summary>
        /// <param name="width">current width</param>
        /// <param name="height">current height</param>
        /// <returns></returns>
        private double GetFontSize(double width, double height)
        {
            // Don't calculate if there is no content
            if (Content == null)
            {
                return FontSize;
            }

            //calculates the text size
            var text1 = Content.ToString();
            var longestText = string.Empty;
            // Splits on each newline character, so "\r\n" leaves an empty entry between rows. That
            // is harmless because only the longest row by character count is measured.
            var rowArray = text1.Split(Environment.NewLine.ToCharArray());
            for (int i = 0; i < rowArray.Length; i++)
            {
                var current = rowArray[i];
                if (current.Length > longestText.Length)
                {
                    longestText = current;
                }
            }

            var text = longestText;

            var fontSize = FontSize;
            var tooBig = false;
            var done = false;

            var targetIsEmpty = string.IsNullOrEmpty(text);
            // Grows by 2 while the text fits. After the first miss it shrinks by 2 until it fits,
            // then stops. With a start and cap of 20, size 20 fails the cap, 18 fits, and 18 is
            // returned.
            while (!done && !targetIsEmpty)
            {
                if (TextFits(text, fontSize, width, height))
                {
                    if (tooBig)
                    {
                        done = true;
                    }
                    else
                    {
                        fontSize += 2;
                    }
                }
                else
                {
                    fontSize -= 2;
                    tooBig = true;
                }

                //prevent infinite loop
                if (fontSize <= MINIMUM_FONTSIZE)
                {
                    return MINIMUM_FONTSIZE;
                }
            }

            return fontSize;
        }

        /// <summary>
        /// Returns true if the font-size is still small enough 
        /// to fit in the given bounds.
        /// </summary>
        /// <param name="text"/>
        /// <param name="fontSize"/>
        /// <param name="maxWidth"/>
        /// <param name="maxHeight"/>
        /// <returns/>
        private bool TextFits(string text, double fontSize, double maxWidth, double maxHeight)
        {
            var targetIsEmpty = string.IsNullOrEmpty(text);
            if (targetIsEmpty)
            {
                return false;
            }

            var formattedText = new FormattedText(text,
             System.Globalization.CultureInfo.CurrentCulture,
             System.Windows.FlowDirection.LeftToRight,
             this.FontFamily.GetTypefaces().First(),
             fontSize,
             this.Foreground);

            if (formattedText.Width >= maxWidth)
            {
                return false;
            }

            if (formattedText.Height >= maxHeight)
            {
                return false;
            }

            // Strict comparison, so a size equal to the load-time size never counts as fitting.
            return fontSize < this._maxFontSize;
        }
    }
}
