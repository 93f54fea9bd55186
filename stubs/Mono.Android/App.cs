// Stand-in for Android's activities, dialogs, intents, permissions and OS classes, run by the stand-in phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadCallLog = "android.permission.READ_CALL_LOG";
        }
    }
}

namespace Android.App
{
    public class ActivityAttribute : Attribute
    {
        public string Theme, Label, Icon;
        public bool MainLauncher;
        public ConfigChanges ConfigurationChanges;
    }

    public class Activity : Context
    {
        internal View Content;
        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public void RequestWindowFeature(WindowFeatures featureId) { }
        public void SetFinishOnTouchOutside(bool finish) { }
        public void SetContentView(int layoutResID) => Content = Phone.Inflate(layoutResID, this);
        public T FindViewById<T>(int id) where T : View => Content.FindViewById<T>(id);

        public void RunOnUiThread(Action action)
        {
            if (Thread.CurrentThread == Phone.UiThread) action();
            else Phone.Later.Enqueue(action);
        }

        public void Finish()
        {
            Phone.Activities.Remove(this);
            Phone.Print("finished: " + GetType().Name);
        }
    }

    public static class Application
    {
        public static Context Context { get; } = new Context();
    }

    public enum ProgressDialogStyle { Spinner }

    public class ProgressDialog
    {
        string message;
        public ProgressDialog(Context context) { }
        public void SetMessage(string message) => this.message = message;
        public void SetProgressStyle(ProgressDialogStyle style) { }
        public void SetCanceledOnTouchOutside(bool cancel) { }
        public void SetCancelable(bool flag) { }
        public void Show() => Phone.Print("progress: " + message);
        /// <summary>
        /// Dismiss does nothing in this stub, unlike Android, which removes the dialog from the
        /// screen.
        /// </summary>
        public void Dismiss() { }
    }

    public class AlertDialog
    {
        public class Builder
        {
            string title, message;
            readonly List<Tuple<string, EventHandler>> buttons = new List<Tuple<string, EventHandler>>();
            public Builder(Context context) { }
            public void SetTitle(string title) => this.title = title;
            public void SetMessage(string message) => this.message = message;
            public void SetPositiveButton(string text, EventHandler handler) => buttons.Add(Tuple.Create(text, handler));
            public void SetNegativeButton(string text, EventHandler handler) => SetPositiveButton(text, handler);
            public void SetNeutralButton(string text, EventHandler handler) => SetPositiveButton(text, handler);
            public void SetCancelable(bool cancelable) { }

            /// <summary>
            /// Show blocks until an answer line is read, unlike Android, where Show returns at once
            /// and the button handler runs later.
            /// </summary>
            public void Show()
            {
                var answer = Phone.Answer("dialog: " + title + " | " + message + " | " + string.Join("/", buttons.Select(b => b.Item1)));
                buttons.First(b => b.Item1 == answer).Item2(this, EventArgs.Empty);
            }
        }
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string ClipboardService = "clipboard", LayoutInflaterService = "layout_inflater";
        public Resources Resources { get; } = new Resources();
        public ContentResolver ContentResolver { get; } = new ContentResolver();
        public Java.IO.File FilesDir => new Java.IO.File(Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ValreDor")).FullName);
        public object GetSystemService(string name) => name == ClipboardService ? Phone.Clipboard : (object)new LayoutInflater(this);
        public void StartActivity(Intent intent) => Phone.Print(intent.Action == Intent.ActionView ? "open: " + intent.Data : "chooser: " + intent.Title + " | " + intent.Target.Extras[Intent.ExtraSubject] + " | " + intent.Target.Extras[Intent.ExtraText]);

        public void StartActivity(Type type)
        {
            // OnCreate runs before StartActivity returns in this stub, unlike Android, which
            // creates the new activity later.
            var activity = (App.Activity)Activator.CreateInstance(type);
            Phone.Activities.Add(activity);
            activity.OnCreate(null);
        }
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW", ActionSend = "android.intent.action.SEND", ExtraSubject = "android.intent.extra.SUBJECT", ExtraText = "android.intent.extra.TEXT";
        internal readonly string Action;
        internal readonly Dictionary<string, string> Extras = new Dictionary<string, string>();
        internal Android.Net.Uri Data;
        internal Intent Target;
        internal string Title;
        public Intent(string action, Android.Net.Uri uri = null) { Action = action; Data = uri; }
        public void SetData(Android.Net.Uri data) => Data = data;
        public void SetType(string type) { }
        public void PutExtra(string name, string value) => Extras[name] = value;
        public static Intent CreateChooser(Intent target, string title) => new Intent("android.intent.action.CHOOSER") { Target = target, Title = title };
    }

    public class ClipboardManager
    {
        public ClipData PrimaryClip { get; set; }
        public bool HasPrimaryClip => PrimaryClip != null;
    }

    public class ClipData
    {
        readonly Item[] items;
        public ClipData(string text) => items = new[] { new Item { Text = text } };
        public Item GetItemAt(int index) => items[index];

        public class Item
        {
            public string Text { get; set; }
        }
    }

    public class Resources
    {
        public AssetManager Assets { get; } = new AssetManager();
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
    }

    public class AssetManager
    {
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(Phone.Dir, "Assets", fileName));
    }

    public class DisplayMetrics
    {
        public int WidthPixels => 1080;
        public int HeightPixels => 2340;
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Keyboard = 16, KeyboardHidden = 32, Orientation = 128, ScreenSize = 1024 }

    public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.OS
{
    public class Bundle { }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Always API level 29 in this stub, whatever the device.
            /// </summary>
            public static int SdkInt => 29;
        }
    }

    public static class Looper
    {
        public static void Prepare() { }

        public static void Loop()
        {
            try { Thread.Sleep(Timeout.Infinite); }
            catch (ThreadAbortException) { Thread.ResetAbort(); }
        }
    }

    public static class SystemClock
    {
        public static void Sleep(long ms) => Thread.Sleep((int)ms);
    }
}

namespace Android.Support.V4.App
{
    public class ActivityCompat
    {
        public interface IOnRequestPermissionsResultCallback
        {
            void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults);
        }

        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) =>
            Phone.Later.Enqueue(() => activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(Phone.Ask).ToArray()));
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) => Phone.Granted.Contains(permission) ? Permission.Granted : Permission.Denied;
    }
}
