// Stand-in for the Android OS (the host; no Android here): the activity lifecycle, the main
// looper that runs the UI thread, bundles, the OS version, permissions and resource ids.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Android.Content
{
    public class Context { }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Activity : Content.Context
    {
        protected virtual void OnCreate(OS.Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Runtime.Permission[] grantResults) { }

        /// <summary>What Android does to start an activity: create, start, resume.</summary>
        public void PerformLaunch(OS.Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
            OnStart();
            OnResume();
        }

        /// <summary>What Android does when the activity leaves the screen: pause, stop.</summary>
        public void PerformStop()
        {
            OnPause();
            OnStop();
        }
    }

    public static class Application
    {
        /// <summary>Posts to the main looper, the app's UI thread.</summary>
        public static SynchronizationContext SynchronizationContext => OS.Looper.MainLooper.Context;
    }
}

namespace Android.OS
{
    public class Bundle { }

    public enum BuildVersionCodes { Tiramisu = 33 }

    public static class Build
    {
        /// <summary>The phone runs the Android version that the manifest targets.</summary>
        public static class VERSION { public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu; }
    }

    /// <summary>The UI thread's message loop: work posted to it runs one item at a time on that thread.</summary>
    public sealed class Looper
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        Thread thread;

        public static Looper MainLooper { get; private set; }

        public SynchronizationContext Context { get; private set; }

        public bool IsCurrentThread => Thread.CurrentThread == thread;

        public static void PrepareMainLooper()
        {
            MainLooper = new Looper { thread = Thread.CurrentThread };
            MainLooper.Context = new LooperContext(MainLooper);
            SynchronizationContext.SetSynchronizationContext(MainLooper.Context);
        }

        public static void Loop()
        {
            foreach (var action in MainLooper.queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception ex) { Console.Error.WriteLine("Unhandled exception on the main thread: " + ex); }
            }
        }

        public void Post(Action action) => queue.Add(action);

        public void Quit() => queue.CompleteAdding();

        sealed class LooperContext : SynchronizationContext
        {
            readonly Looper looper;

            public LooperContext(Looper looper) { this.looper = looper; }

            public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (looper.IsCurrentThread) { d(state); return; }
                using (var done = new ManualResetEventSlim())
                {
                    Exception error = null;
                    looper.Post(() => { try { d(state); } catch (Exception ex) { error = ex; } finally { done.Set(); } });
                    done.Wait();
                    if (error != null) throw error;
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}

namespace Android.Runtime
{
    public enum Permission { Denied = -1, Granted = 0 }

    public static class ResourceIdManager
    {
        /// <summary>On a phone this merges library resource ids; the app's own ids keep their values here.</summary>
        public static void UpdateIdValues() { }
    }
}
