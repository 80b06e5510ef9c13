using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using SnapchatDownloader;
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
            while (!Directory.Exists(Path.Combine(root, "stubs")))
                root = Path.GetDirectoryName(root);
            Environment.SetEnvironmentVariable("SE_BROWSER_PATH", Path.Combine(root, "stubs", "chromium"));
            server = Process.Start(new ProcessStartInfo("python3", Path.Combine(root, "stubs", "societools", "server.py"))
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            for (var tries = 0; ; tries++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", 8443)) return;
                }
                catch (SocketException) when (tries < 100 && !server.HasExited)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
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
            var error = Assert.Throws<Exception>(() => new Downloader().Download(""));

            Assert.Equal("An error occurred: Please enter a valid URL.", error.Message);
        }
    }
}
