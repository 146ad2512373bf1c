using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using BrameVel.Server;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrameVel.Tests
{
    /// <summary>
    /// A panel as a user meets it: the server stand-in in this process and the app started by the
    /// launcher (SplashActivity through the Android stand-in) on a fresh device data folder. The panel
    /// and its property share a whole-hour time zone in which it is near midday now, so today's
    /// bookings and the day's limits hold whatever the hour the tests run at.
    /// </summary>
    public sealed class Panel : IDisposable
    {
        private WebApplication server;
        private readonly string device;
        private Process launcher;

        public Panel(string device = null)
        {
            Offset = TimeSpan.FromHours(12 - DateTime.UtcNow.Hour);
            server = Serve("http://127.0.0.1:0");
            ServerUrl = server.Urls.First();
            State = server.Services.GetRequiredService<BookingState>();
            DataFolder = Directory.CreateTempSubdirectory("bramevel-").FullName;
            this.device = device;
            Start();
        }

        public string ServerUrl { get; }

        /// <summary>The panel's and its property's offset from UTC.</summary>
        public TimeSpan Offset { get; }

        public BookingState State { get; }

        public string DataFolder { get; }

        /// <summary>The last screen the launcher printed.</summary>
        public string Screen { get; private set; }

        /// <summary>Sends one launcher command and returns the screen printed after it.</summary>
        public string Do(string command)
        {
            launcher.StandardInput.WriteLine(command);
            return Screen = ReadScreen();
        }

        /// <summary>First-run setup through the Settings screen: address, check, room, save.</summary>
        public string SetUpRoom(string search = "Board Room", string userName = null, string password = null)
        {
            Do("type txtApiUrl = " + ServerUrl);
            Do("tap btnCheck");
            Do("tap btnSave");
            Do("answer OK");
            Do("type txtSearch = " + search);
            Do("tap btnSearch");
            Do("row lstSearch = " + search);
            if (userName != null)
            {
                Do("type txtUserName = " + userName);
                Do("type txtPassword = " + password);
            }
            Do("tap btnSave");
            return Do("answer Yes");
        }

        /// <summary>Stops the server stand-in, as when the server or the network is lost.</summary>
        public void StopServer() => server.StopAsync().GetAwaiter().GetResult();

        /// <summary>Starts a fresh server stand-in (its own data, not State) on the same address.</summary>
        public void StartServer() => server = Serve(ServerUrl);

        /// <summary>Starts a server stand-in whose property lies in the panel's time zone.</summary>
        private WebApplication Serve(string url)
        {
            var started = BookingServer.Build(new[] { "--urls", url });
            string zone = (Offset < TimeSpan.Zero ? "-" : "+") + Offset.ToString(@"hh\:mm");
            started.Services.GetRequiredService<BookingState>().Properties.ForEach(p => p.TimeZoneGMT = zone);
            started.StartAsync().GetAwaiter().GetResult();
            return started;
        }

        /// <summary>Ends the app's process and starts it again on the same device.</summary>
        public string Restart()
        {
            launcher.Kill(true);
            launcher.WaitForExit();
            return Start();
        }

        private string Start()
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Launcher.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            start.Environment["BRAMEVEL_DATA"] = DataFolder;
            // Etc/GMT zones count west of Greenwich as positive.
            start.Environment["TZ"] = "Etc/GMT" + (Offset < TimeSpan.Zero ? "+" : "-") + Math.Abs(Offset.Hours);
            if (device != null)
            {
                start.Environment["BRAMEVEL_DEVICE"] = device;
            }
            launcher = Process.Start(start);
            launcher.ErrorDataReceived += (s, e) => { };
            launcher.BeginErrorReadLine();
            return Screen = ReadScreen();
        }

        private string ReadScreen()
        {
            var screen = new StringBuilder();
            string line;
            while ((line = launcher.StandardOutput.ReadLine()) != "--END--")
            {
                if (line == null)
                {
                    throw new InvalidOperationException("The app ended:\n" + screen);
                }
                screen.AppendLine(line);
            }
            return screen.ToString();
        }

        public void Dispose()
        {
            launcher.Kill(true);
            server.StopAsync().GetAwaiter().GetResult();
            Directory.Delete(DataFolder, true);
        }
    }
}
