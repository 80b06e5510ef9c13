/*
 * xUnit tests call Downloader.Download against a local page served by a Python script, with
 * SE_BROWSER_PATH pointed at the bundled chromium. The class fixture starts that server once for
 * the test class and kills it after all tests finish.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace SnapchatDownloader.Tests
{
    // Starts the stand-in page of stubs/societools and points Selenium Manager at stubs/chromium.
    public sealed class SocietoolsStandIn : IDisposable
    {
        private readonly Process server;

        public SocietoolsStandIn()
        {
            var root = AppContext.BaseDirectory;
            // Climbs parent directories from the build output until one holds a stubs folder.
            while (!Directory.Exists(Path.Combine(root, "stubs")))
                root = Path.GetDirectoryName(root);
            Environment.SetEnvironmentVariable("SE_BROWSER_PATH", Path.Combine(root, "stubs", "chromium"));
            server = Process.Start(new ProcessStartInfo("python3", Path.Combine(root, "stubs", "societools", "server.py"))
            {
                RedirectStandardOutput = true
            });
            // Blocks until the server prints its first line; null means its output closed without
            // a line, treated as a failed start.
            if (server.StandardOutput.ReadLine() == null)
                throw new InvalidOperationException("The stand-in page did not start.");
        }

        public void Dispose()
        {
            // True ends the whole process tree.
            server.Kill(true);
            server.Dispose();
        }
    }

    public class DownloaderTests : IClassFixture<SocietoolsStandIn>
    {
        [Fact]
        public void Download_ReturnsTheFullsizeMediaLinkOfTheSnap()
        {
            var href = new Downloader().Download("https://map.snapchat.com/ttp/snap/W7_EDlXWTBiXAEEniNoMPwAAYcmx/@40.7,-74.0,12.00z");

            Assert.Equal("https://societools.com/media/W7_EDlXWTBiXAEEniNoMPwAAYcmx.mp4", href);
        }

        [Fact]
        public void Download_OfAnEmptyUrl_Throws()
        {
            // Assert.Throws passes only for exactly Exception, not a subclass.
            var error = Assert.Throws<Exception>(() => new Downloader().Download(""));

            Assert.Equal("An error occurred: Please enter a valid URL.", error.Message);
        }
    }
}
