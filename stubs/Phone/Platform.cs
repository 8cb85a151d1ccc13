// Stand-in for the phone that would host the app (the Android head and Xamarin.Forms' platform
// renderers), which can't run here. It gives Xamarin.Forms what a platform gives it: platform
// services, device info, system resources, a main thread, saved Application.Properties and the
// device's credential store for IAccountManager. It draws nothing; Screen.cs shows pages as text.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Enterprise.Utils.DependencyServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>
    /// The phone's main thread: runs posted callbacks one at a time, in order.
    /// </summary>
    public class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread thread;
        long lastActivity = Stopwatch.GetTimestamp();
        int running;

        /// <summary>Called with every exception a callback throws (async void code lands here).</summary>
        public Action<Exception> OnError { get; set; } = ex => Console.WriteLine("[error] " + ex);

        public MainLoop()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Exchange(ref lastActivity, Stopwatch.GetTimestamp());
            queue.Add((d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            Invoke(() => { d(state); return true; });
        }

        /// <summary>Runs f on the main thread and returns its result (throws what it throws).</summary>
        public T Invoke<T>(Func<T> f)
        {
            if (IsMainThread) return f();
            var done = new TaskCompletionSource<T>();
            Post(_ =>
            {
                try { done.SetResult(f()); }
                catch (Exception ex) { done.SetException(ex); }
            }, null);
            return done.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action a) => Invoke(() => { a(); return true; });

        int operations;

        /// <summary>
        /// The async void methods started on the main thread (command actions, page loads) that
        /// have not finished yet.
        /// </summary>
        public int PendingOperations => Volatile.Read(ref operations);

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        /// <summary>
        /// A new app starts: what an earlier one left waiting (say, an alert no one answered) no
        /// longer counts.
        /// </summary>
        public void ForgetOperations() => Interlocked.Exchange(ref operations, 0);

        public override void OperationCompleted()
        {
            Interlocked.Exchange(ref lastActivity, Stopwatch.GetTimestamp());
            Interlocked.Decrement(ref operations);
        }

        /// <summary>When the main thread last ran or was given something (Stopwatch ticks).</summary>
        public long LastActivity => Interlocked.Read(ref lastActivity);

        /// <summary>True when nothing is queued or running and nothing was posted for quietMs.</summary>
        public bool IsIdle(int quietMs)
        {
            return queue.Count == 0 && running == 0 && HttpWatcher.Since(LastActivity) >= quietMs;
        }

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in queue.GetConsumingEnumerable())
            {
                running = 1;
                try { callback(state); }
                catch (Exception ex) { OnError(ex); }
                Interlocked.Exchange(ref lastActivity, Stopwatch.GetTimestamp());
                running = 0;
            }
        }
    }

    /// <summary>
    /// Counts HTTP requests in flight, so the phone can tell when the app has its answers.
    /// </summary>
    class HttpWatcher : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        public static int InFlight;

        /// <summary>When the last answer arrived (Stopwatch ticks).</summary>
        public static long LastStop;

        public static long Since(long timestamp) => (Stopwatch.GetTimestamp() - timestamp) * 1000 / Stopwatch.Frequency;

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
            {
                listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut"));
            }
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref InFlight);
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                Interlocked.Exchange(ref LastStop, Stopwatch.GetTimestamp());
                Interlocked.Decrement(ref InFlight);
            }
        }

        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }

    class PlatformServices : IPlatformServices
    {
        readonly MainLoop loop;

        public PlatformServices(MainLoop loop)
        {
            this.loop = loop;
        }

        public bool IsInvokeRequired => !loop.IsMainThread;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => loop.Post(_ => action(), null);
        public Ticker CreateTicker() => new PhoneTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: case NamedSize.Subtitle: return 16;
                case NamedSize.Large: case NamedSize.Header: return 20;
                case NamedSize.Title: return 22;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(null);
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => Console.WriteLine("[open] " + uri);
        public void QuitApplication() { }
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));

        /// <summary>Runs callback on the main thread every interval while it returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => loop.Post(__ =>
            {
                if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                else timer.Dispose();
            }, null), null, interval, Timeout.InfiniteTimeSpan);
        }
    }

    /// <summary>No screen refresh: animations jump to their end.</summary>
    class PhoneTicker : Ticker
    {
        public override bool SystemEnabled => false;
        protected override void EnableTimer() { }
        protected override void DisableTimer() { }
    }

    class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>
    /// Keeps Application.Properties in a file of the data folder, with their types.
    /// </summary>
    class PropertiesStore : IDeserializer
    {
        static readonly DataContractSerializer serializer = new DataContractSerializer(typeof(Dictionary<string, object>),
            new[] { typeof(bool), typeof(int), typeof(long), typeof(decimal), typeof(double), typeof(string), typeof(DateTime) });
        readonly string file;

        public PropertiesStore(string folder)
        {
            file = Path.Combine(folder, "properties.xml");
        }

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> properties = new Dictionary<string, object>();
            if (File.Exists(file))
            {
                using (var stream = File.OpenRead(file))
                {
                    properties = (Dictionary<string, object>)serializer.ReadObject(stream);
                }
            }
            return Task.FromResult(properties);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            lock (serializer)
            {
                using (var stream = File.Create(file))
                {
                    serializer.WriteObject(stream, new Dictionary<string, object>(properties));
                }
            }
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// The device's credential store: one file in the data folder. Missing values read as "".
    /// </summary>
    public class AccountManager : IAccountManager
    {
        class Credentials
        {
            public string Username { get; set; } = "";
            public string Password { get; set; } = "";
            public string AuthToken { get; set; } = "";
        }

        readonly string file;

        public AccountManager(string folder)
        {
            file = Path.Combine(folder, "credentials.json");
        }

        Credentials Read() => File.Exists(file) ? JsonSerializer.Deserialize<Credentials>(File.ReadAllText(file)) : new Credentials();

        public void SaveCredentials(string username, string password, string authToken)
        {
            File.WriteAllText(file, JsonSerializer.Serialize(new Credentials { Username = username, Password = password, AuthToken = authToken }));
        }

        public void DeleteCredentials()
        {
            File.Delete(file);
        }

        public string GetAuthToken() => Read().AuthToken;
        public string GetUsername() => Read().Username;
        public string GetPassword() => Read().Password;
    }

    /// <summary>
    /// What a platform head does before and at LoadApplication.
    /// </summary>
    public static class PhonePlatform
    {
        static MainLoop loop;

        /// <summary>
        /// Sets up the platform pieces once per process, with its files in dataFolder (created if
        /// missing); later calls only point the files at the new folder.
        /// </summary>
        public static MainLoop Init(string dataFolder)
        {
            Directory.CreateDirectory(dataFolder);
            if (loop == null)
            {
                // The phone's region: US English (money as $).
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("en-US");
                loop = new MainLoop();
                DiagnosticListener.AllListeners.Subscribe(new HttpWatcher());
                Device.PlatformServices = new PlatformServices(loop);
                Device.Info = new PhoneDeviceInfo();
                DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            }
            DependencyService.RegisterSingleton<IDeserializer>(new PropertiesStore(dataFolder));
            DependencyService.RegisterSingleton<IAccountManager>(new AccountManager(dataFolder));
            return loop;
        }
    }
}
