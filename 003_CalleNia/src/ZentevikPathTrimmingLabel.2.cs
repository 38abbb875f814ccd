namespace CalleNia
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;


    /// <summary>
    /// Label that shows FilePath, cutting characters from the end of its folder part until it fits
    /// ActualWidth.
    /// </summary>
    public class ZentevikPathTrimmingLabel : Label
    {
        public ZentevikPathTrimmingLabel()
        {
            // SizeChanged is hooked only once loaded, when ActualWidth is meaningful.
            this.Loaded += StackPanel_Loaded;
        }
        public string FilePath
        {
            get { return (string)GetValue(FilePathProperty); }
            set { SetValue(FilePathProperty, value); }
        }

        public static readonly DependencyProperty FilePathProperty =
            DependencyProperty.Register("FilePath", typeof(string), typeof(ZentevikPathTrimmingLabel), new UIPropertyMetadata(string.Empty) );

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == FilePathProperty)
            {
                this.Content = this.GetMyText(this.ActualWidth);
            }
            base.OnPropertyChanged(e);
        }

        void StackPanel_Loaded(object sender, RoutedEventArgs e)
        {
            this.SizeChanged += StackPanel_SizeChanged;
            this.Content = this.GetMyText(this.ActualWidth);
        }

        void StackPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.Content = GetMyText(this.ActualWidth);
        }

        string GetMyText(double width)
        {
            var actualWidth = width;
            if (actualWidth < 0)
                return this.FilePath;

            var fileName = string.Empty;
            var folder = string.Empty;
            // Only an existing file or folder is split; any other path leaves both parts empty and
            // is shown in full whenever a lone backslash fits.
            bool isFile = File.Exists(this.FilePath);
            if (isFile || Directory.Exists(this.FilePath))
            {
                fileName = Path.GetFileName(this.FilePath);
                folder = Path.GetDirectoryName(this.FilePath);
            }

            // When this flag is true, the formatted path fits within the actual width
            var isTooSmall = false;
            var hasBroken = false;
            while (true)
            {
                // Format our string
                var text = new FormattedText(
                    string.Format(@"{0}\{1}", folder, fileName),
                    System.Globalization.CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    FontFamily.GetTypefaces().First(),
                    FontSize,
                    this.Foreground);
                // Add the font size to the width so that the "..." is rendered as well
                isTooSmall = text.Width + this.FontSize < actualWidth;
                // Measures with the family's first typeface at FontSize, ignoring weight and
                // style, keeping FontSize spare: at width 200 and size 12 the text must be under
                // 188.
                if (isTooSmall)
                {
                    break;
                }
                hasBroken = true;

                // If there is no folder left to shorten, 
                // then we have to replace it with the ellipses
                if (string.IsNullOrEmpty(folder))
                {
                    return "…" + fileName;
                }

                // Remove one character, and try again
                folder = folder.Substring(0, folder.Length - 1);

                // If our folder string is getting too small/empty then we do NOT
                // want to display it, only the ellipses with the file name to the right
                if (folder.Length == 0)
                {
                    // Each pass drops one folder character; once none remain only the ellipsis and
                    // file name are shown.
                    return "…" + fileName;
                }
            }
            // Text that fit on the first try is returned as FilePath unchanged.
            if (!hasBroken)
                return this.FilePath;
            return String.Format(@"{0}\{1}", folder, fileName);
        }
    }
}
