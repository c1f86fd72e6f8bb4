using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using DormeNex.Api;
using DormeNex.Model;
using Microsoft.AspNetCore.Builder;
using Xamarin.Forms;
using Xamarin.Forms.Platform;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DormeNex.Tests
{
    // The app as the phone runs it (App on the platform stand-in), against the API stand-in on 127.0.0.1.
    sealed class AppRun : IDisposable
    {
        /// <summary>
        /// One folder for the whole test run, so the realm file outlives each AppRun until
        /// ForgetRealm deletes it.
        /// </summary>
        static readonly string data = Directory.CreateTempSubdirectory("dormenex").FullName;
        WebApplication api;

        // The Realm stand-in keeps its file in a folder of the tests' own.
        static AppRun() => Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);

        /// <summary>
        /// forget: false keeps the realm file of an earlier AppRun, so a new one acts like the app
        /// starting again with what it saved.
        /// </summary>
        public AppRun(bool api = true, bool forget = true)
        {
            if (forget)
                ForgetRealm();
            // Port 0 lets the system pick a free port; the listener is stopped at once so the API
            // host can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Set even with api: false, so the app's calls go to a port where nothing answers.
            Environment.SetEnvironmentVariable("DORMENEX_API_URL", url + "/Api/");
            if (api)
                this.api = ApiHost.Start(url);
            // Session is static; without this a user signed in by an earlier test would still be
            // signed in.
            Session.SetUser(null);
            Phone = new Phone(TextWriter.Null);
            Phone.Start(() => new App());
        }

        public Phone Phone { get; }

        public static void ForgetRealm() => File.Delete(Path.Combine(data, "default.realm"));

        public string Screen => Phone.Screen();

        public string[] Alerts => Phone.Alerts.ToArray();

        public void Do(params string[] touches)
        {
            foreach (var touch in touches)
                Phone.Touch(touch);
        }

        public T Find<T>(string name) where T : Element => Phone.Find<T>(name);

        public void StopApi()
        {
            api.StopAsync().GetAwaiter().GetResult();
            // Cleared so Dispose does not stop the host a second time.
            api = null;
        }

        // The API stops and its address takes the next request, answering nothing until the main thread has run the
        // work queued meanwhile (or 2 s have passed); gives how many alerts the app had shown when that work ran.
        public Func<int> HoldApi()
        {
            // Read before stopping, so the listener below takes the very address the app still
            // calls.
            var port = new Uri(Session.GetApiUrl()).Port;
            StopApi();
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            var alerts = -1;
            var ran = new ManualResetEventSlim();
            Task.Run(() =>
            {
                // Only the first connection is accepted; later requests get no listener.
                using (listener.AcceptTcpClient())
                {
                    Device.BeginInvokeOnMainThread(() => { alerts = Phone.Alerts.Count; ran.Set(); });
                    ran.Wait(TimeSpan.FromSeconds(2));
                }
                listener.Stop();
            });
            // Gives -1 while the main-thread work has not run.
            return () => alerts;
        }

        /// <summary>
        /// api is null after StopApi or with api: false.
        /// </summary>
        public void Dispose() => api?.StopAsync().GetAwaiter().GetResult();
    }
}
