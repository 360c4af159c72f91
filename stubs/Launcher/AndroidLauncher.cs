// Stand-in for Android's part in starting the app (no Android here): it loads the head, creates
// the activity marked MainLauncher on the main looper's thread and runs its lifecycle. The host's
// screen stand-in prints each Shell location and page title that comes up. The app keeps running
// until standard input ends.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.OS;

public static class AndroidLauncher
{
    public static Activity Launch()
    {
        if (Looper.MainLooper == null)
        {
            var ready = new ManualResetEventSlim();
            new Thread(() => { Looper.PrepareMainLooper(); ready.Set(); Looper.Loop(); }) { IsBackground = true, Name = "main" }.Start();
            ready.Wait();
        }
        var head = Assembly.Load("JalbeTra.Android");
        var type = head.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        Activity activity = null;
        Application.SynchronizationContext.Send(_ =>
        {
            activity = (Activity)Activator.CreateInstance(type);
            activity.PerformLaunch(null);
        }, null);
        return activity;
    }

    public static void Main()
    {
        var activity = Launch();
        while (Console.ReadLine() != null) { }
        Application.SynchronizationContext.Send(_ => activity.PerformStop(), null);
        Looper.MainLooper.Quit();
    }
}
