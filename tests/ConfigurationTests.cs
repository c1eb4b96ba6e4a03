/*
 * Checks how the configuration is chosen and kept, and the HTTP helper, against a small loopback
 * server whose answer each test sets. A downloaded configuration is expected to be used and saved
 * under one settings key. A bad download must leave both the current and the saved configuration
 * as they were. With no address, the saved configuration is used, or else the embedded one. Tests
 * run one at a time because each rewrites process-wide environment variables.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using ALRENOR.Configuration;
using Plugin.Settings;
using Xunit;
using Zennebex.Xamarin.Core;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts with nothing saved and no configuration address.
/// </summary>
public abstract class Fresh
{
    protected Fresh()
    {
        // Each test gets a new empty folder as XDG_DATA_HOME, which .NET on Linux uses for
        // LocalApplicationData, so the settings file starts absent.
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
        Environment.SetEnvironmentVariable("ALRENOR_CONFIG_URL", null);
    }
}

public class ConfigurationTests : Fresh
{
    private const string Key = "ch.ge.sitgmobile.parameters";
    /// <summary>
    /// Read at each request, so a test can change the answer between downloads.
    /// </summary>
    private string _served;

    /// <summary>
    /// Starts a server on 127.0.0.1 that answers each request with what _served holds then.
    /// </summary>
    private string Serve()
    {
        // Port 0 lets the system pick a free port, which is read back below to build the URL.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                using var client = await listener.AcceptTcpClientAsync();
                var stream = client.GetStream();
                var request = new StreamReader(stream);
                // Reads the request line and headers up to the blank line; any request body is
                // ignored.
                while (!string.IsNullOrEmpty(await request.ReadLineAsync())) { }
                byte[] body = Encoding.UTF8.GetBytes(_served);
                await stream.WriteAsync(Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n").Concat(body).ToArray());
            }
        });
        return $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
    }

    private static string TexteAccueil => ALRENORConfiguration.Current.Parameters.TexteAccueil;

    [Fact]
    public void DownloadedConfigurationIsUsedAndSavedThenServesAsFallback()
    {
        string url = Serve();
        string downloaded = _served = "{\"TexteAccueil\":\"Servi\",\"Liens\":[{\"Titre\":\"Un\",\"URL\":\"http://un\"}]}";
        ALRENORConfiguration.Init(url);
        Assert.Equal("Servi", TexteAccueil);
        Assert.Equal(downloaded, CrossSettings.Current.GetValueOrDefault(Key, null));

        // Not JSON: the configuration in use and the saved copy must both stay the downloaded one.
        _served = "{ pas du JSON";
        ALRENORConfiguration.Init(url);
        Assert.Equal("Servi", TexteAccueil);
        Assert.Equal(downloaded, CrossSettings.Current.GetValueOrDefault(Key, null));

        ALRENORConfiguration.Init(null);
        Assert.Equal("Servi", TexteAccueil);
    }

    [Fact]
    public void WithNothingSavedTheEmbeddedFileIsUsedAndSaved()
    {
        // A blank saved value must count as nothing saved.
        CrossSettings.Current.AddOrUpdateValue(Key, " ");
        ALRENORConfiguration.Init(null);
        Assert.Equal("Bienvenue dans ALRENOR", TexteAccueil);
        Assert.Contains("\"TexteAccueil\": \"Bienvenue dans ALRENOR\"", CrossSettings.Current.GetValueOrDefault(Key, null));
    }

    [Fact]
    public async Task DownloadBytesReportsProgressAndReturnsTheBytes()
    {
        _served = new string('x', 100000);
        var progress = new List<double>();
        byte[] bytes = await HttpHelper.DownloadBytes(Serve(), p => progress.Add(p));
        Assert.Equal(100000, bytes.Length);
        Assert.Contains(100, progress);
    }

    [Fact]
    public void DownloadStringGivesUpAfterItsTimeout()
    {
        var silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        var watch = Stopwatch.StartNew();
        // The listener never accepts or answers the connection; the last argument, 1, must end the
        // wait after about a second.
        Assert.Throws<WebException>(() => HttpHelper.DownloadString($"http://127.0.0.1:{((IPEndPoint)silent.LocalEndpoint).Port}/", null, 1));
        Assert.InRange(watch.Elapsed.TotalSeconds, 0.9, 10);
        silent.Stop();
    }
}
