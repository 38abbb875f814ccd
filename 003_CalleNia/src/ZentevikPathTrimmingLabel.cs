/*
 * Label that shows FilePath shortened to fit its current width. Content is rebuilt when FilePath
 * changes, when the label loads, and on each size change after loading. GetTrimmedPath splits a
 * path that exists on disk into directory and name, then cuts characters off the end of the
 * directory until the measured text fits.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CalleNia
{
    public class ZentevikPathTrimmingLabel : Label
    {
        public static readonly DependencyProperty FilePathProperty =
            DependencyProperty.Register("FilePath", typeof(string), typeof(ZentevikPathTrimmingLabel), new UIPropertyMetadata(string.Empty));

        public ZentevikPathTrimmingLabel()
        {
            Loaded += OnLoad;
        }

        public string FilePath
        {
            get { return (string)GetValue(FilePathProperty); }
            set { SetValue(FilePathProperty, value); }
        }

        /// <summary>
        /// Before layout ActualWidth is 0, so nothing fits and an existing path collapses to "..."
        /// plus its name until load or a resize recomputes it.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == FilePathProperty)
            {
                Content = GetTrimmedPath(ActualWidth);
            }
            base.OnPropertyChanged(e);
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // Size changes are handled only from load on; the first Content here uses the laid-out
            // width.
            SizeChanged += OnSizeChanged;

            Content = GetTrimmedPath(ActualWidth);
        }
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            Content = GetTrimmedPath(ActualWidth);
        }
        private string GetTrimmedPath(double width)
        {
            if (width < 0)
            {
                return FilePath;
            }

            string fileName = string.Empty;
            string directoryName = string.Empty;

            if (File.Exists(FilePath))
            {
                fileName = Path.GetFileName(FilePath);
                directoryName = Path.GetDirectoryName(FilePath);
            }
            else if (Directory.Exists(FilePath))
            {
                fileName = Path.GetFileName(FilePath);
                directoryName = Path.GetDirectoryName(FilePath);
            }

            bool fits = false;
            bool needsTrimming = false;

            while (fits == false)
            {
                var targetSize = new FormattedText(string.Format("{0}\\{1}", directoryName, fileName),
                              CultureInfo.CurrentCulture,
                              FlowDirection.LeftToRight,
                              FontFamily.GetTypefaces().First(),
                              FontSize,
                              Foreground);

                // Leaves one FontSize of slack: at FontSize 12 and width 200, the text must
                // measure under 188.
                fits = targetSize.Width + FontSize < width;

                if (fits)
                {
                    break;
                }

                needsTrimming = true;

                // A path not found on disk has no parts, so trimming stops at once.
                if (string.IsNullOrEmpty(directoryName))
                {
                    break;
                }

                // Drops one character per pass with no ellipsis until the directory is gone:
                // "C:\ab" shortens to "C:\a", "C:\", "C:", "C", then the result is "..." plus the
                // name with no separator.
                directoryName = directoryName.Substring(0, directoryName.Length - 1);

                if (directoryName.Length == 0)
                {
                    return "..." + fileName;
                }
            }
            // Text that fit on the first measurement, or a path not on disk with no parts to trim,
            // is returned as the original path, not the rebuilt one.
            if (!needsTrimming || string.IsNullOrEmpty(directoryName + fileName))
            {
                return FilePath;
            }
            else
            {
                return string.Format("{0}\\{1}", directoryName, fileName);
            }  
        }
    }
}
