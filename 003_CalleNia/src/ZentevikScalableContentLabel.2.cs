using System.Windows;
using System.Windows.Media;
using System.Linq;
using System;
using System.Windows.Controls;
namespace CalleNia
{
    public class ZentevikScalableContentLabel : Label
    {
        private const int MINIMUM_FONTSIZE = 12;
        private double _maxFontSize;

        /// <summary>
        /// GetFontSize reads base.Content, so a value only reaches the sizing logic through the
        /// Content setter below.
        /// </summary>
        private static readonly DependencyProperty ContentProperty = DependencyProperty
            .Register("Content", typeof(string), typeof(ZentevikPathTrimmingLabel), new UIPropertyMetadata(string.Empty));

        public new string Content
        {
            get
            {
                return (string)GetValue(ContentProperty);
            }
            set
            {
                // Copied to Label.Content so that the rendered text and the measured text stay the
                // same.
                SetValue(ContentProperty, value);

                // Update base label content
                base.Content = Content;
            }
        }

        /// <summary>
        /// initializes a <see cref="ZentevikScalableContentLabel"/>
        /// </summary>
        public ZentevikScalableContentLabel()
        {
            this.Loaded += this.OnTextBlockLoaded;
        }

        #region Handlers
        private void OnTextBlockLoaded(object sender, RoutedEventArgs e)
        {
            // Taken before SetLabelFontSize changes FontSize. It becomes the upper bound for every
            // later recalculation.
            this._maxFontSize = this.FontSize;
            SetLabelFontSize();
            // Attached after the first sizing so that resizes always have a cap to work against.
            SizeChanged += this.OnTextBlockSizeChanged;
        }

        private void OnTextBlockSizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetLabelFontSize();
        }
        #endregion

        private void SetLabelFontSize()
        {
            FontSize = this.GetFontSize(this.ActualWidth, this.ActualHeight);
        }

        /// <summary>
        /// calculates a font size based on label with and height
        /// </summary>
        /// <param name="width">current width</param>
        /// <param name="height">current height</param>
        /// <returns></returns>
        private double GetFontSize(double width, double height)
        {
            // Don't calculate if there is no content
            if (base.Content == null)
            {
                return this.FontSize;
            }

            //calculates the text size
            var text1 = base.Content.ToString();
            var longestText = string.Empty;
            // Each row is measured on its own, and only the longest by character count drives the
            // size. Empty entries from "\r\n" are never longest unless every row is empty.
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
            var fontSize = this.FontSize;
            var tooBig = false;
            var done = false;

            var targetIsEmpty = string.IsNullOrEmpty(text);
            // If the longest row is empty, the loop is skipped and the current FontSize is
            // returned unchanged.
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

            // Touching the edge counts as overflow. Only the first typeface of the family is
            // measured.
            if (formattedText.Width >= maxWidth)
            {
                return false;
            }

            if (formattedText.Height >= maxHeight)
            {
                return false;
            }

            // A size equal to the load-time FontSize is rejected, so growth stops 2 below it.
            return fontSize < this._maxFontSize;
        }
    }
}
