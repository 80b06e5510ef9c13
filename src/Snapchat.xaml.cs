/*
 * Takes a page URL from the text box, trims it, and passes it to a Downloader created once with
 * the window, then shows the returned link or the error in a dialog. The call runs on the UI
 * thread, so the window doesn't respond until the browser session ends.
 */
using System;
using System.Windows;
using SnapchatDownloader;

namespace RenviVia
{
    public partial class Snapchat : Window
    {
        private Downloader downloader;

        public Snapchat()
        {
            InitializeComponent();
            downloader = new Downloader();
        }

        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string urlInput = TXTURL.Text.Trim();
                string downloadedUrl = downloader.Download(urlInput);
                MessageBox.Show("Downloaded URL: " + downloadedUrl, "Download Successful", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
