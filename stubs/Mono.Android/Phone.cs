// Stand-in for an Android phone: starts the app's MainLauncher activity and drives it with commands, one a line.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Provider;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;

namespace Android
{
    public static class Phone
    {
        public static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string[] Columns = { CallLog.Calls.Number, CallLog.Calls.CachedName, CallLog.Calls.Type, CallLog.Calls.Date, CallLog.Calls.New, CallLog.Calls.Duration };
        public static readonly List<Activity> Activities = new List<Activity>();
        public static readonly List<string[]> Calls = new List<string[]>();
        public static readonly HashSet<string> Granted = new HashSet<string>();
        public static readonly ClipboardManager Clipboard = new ClipboardManager();
        public static readonly ConcurrentQueue<Action> Later = new ConcurrentQueue<Action>();
        public static Thread UiThread;
        static readonly XNamespace Ns = "http://schemas.android.com/apk/res/android";
        static readonly Type LauncherActivity = Directory.GetFiles(Dir, "*.dll").Select(Assembly.LoadFrom)
            .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "Mono.Android")).SelectMany(a => a.GetTypes())
            .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

        public static string Run(params string[] lines)
        {
            var output = new StringWriter();
            var stdout = Console.Out;
            Console.SetIn(new StringReader(string.Join("\n", lines)));
            Console.SetOut(output);
            try { Main(); }
            finally { Console.SetOut(stdout); }
            return output.ToString();
        }

        public static void Main()
        {
            Activities.Clear();
            Calls.Clear();
            Granted.Clear();
            Clipboard.PrimaryClip = null;
            UiThread = Thread.CurrentThread;
            new Context().StartActivity(LauncherActivity);
            Settle();
            for (string line; Activities.Count > 0 && (line = Console.In.ReadLine()) != null; Settle()) Do(line);
        }

        static void Settle()
        {
            while (Later.TryDequeue(out var action)) action();
        }

        static void Do(string line)
        {
            var word = line.Split(' ');
            var top = Activities.Last();
            switch (word[0])
            {
                case "type": ((TextView)Find(word[1], 1)).Text = string.Join(" ", word.Skip(2)); break;
                case "tap": Find(word[1], word.Length > 2 ? int.Parse(word[2]) : 1).PerformClick(); break;
                case "copy": Clipboard.PrimaryClip = word.Length > 1 ? new ClipData(line.Substring(5)) : null; break;
                case "call": Calls.Add(new[] { word[1], word.Length > 4 ? string.Join(" ", word.Skip(4)) : null, word[2], word[3], "1", "0" }); break;
                case "start": top.StartActivity(LauncherActivity.Assembly.GetTypes().First(t => t.Name == word[1])); break;
                case "show": foreach (var view in top.Content.Tree.Where(v => v.Id != 0)) Print(view.ToString()); break;
                default: throw new ArgumentException("Unknown command: " + line);
            }
        }

        static View Find(string id, int n)
        {
            var value = Value("Id", id);
            return Activities.Last().Content.Tree.Where(v => v.Id == value && v.Visibility != ViewStates.Gone).ElementAt(n - 1);
        }

        public static void Print(string line) => Console.WriteLine(string.Join(" ", line.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)));

        public static string Answer(string question)
        {
            Print(question);
            return Console.In.ReadLine();
        }

        public static Permission Ask(string permission)
        {
            var declared = XDocument.Load(Path.Combine(Dir, "Properties/AndroidManifest.xml")).Descendants("uses-permission").Select(e => (string)e.Attribute(Ns + "name"));
            if (declared.Contains(permission) && !Granted.Contains(permission) && Answer("permission: " + permission + "? allow/deny") == "allow") Granted.Add(permission);
            return ContextCompat.CheckSelfPermission(null, permission);
        }

        static FieldInfo[] Fields(string kind) => LauncherActivity.Assembly.GetType(LauncherActivity.Namespace + ".Resource+" + kind).GetFields();

        public static string Name(string kind, int value) => Fields(kind).First(f => (int)f.GetValue(null) == value).Name;

        public static int Value(string kind, string name) => (int)Fields(kind).First(f => f.Name == name).GetValue(null);

        public static View Inflate(int layout, Context context) => Create(XElement.Load(Path.Combine(Dir, "Resources/layout", Name("Layout", layout) + ".xml")), context);

        static View Create(XElement element, Context context)
        {
            var name = element.Name.LocalName;
            var view = (View)Activator.CreateInstance(typeof(View).Assembly.GetTypes().First(t => t.FullName.Equals(name.Contains(".") ? name : "Android.Widget." + name, StringComparison.OrdinalIgnoreCase)), context);
            var id = (string)element.Attribute(Ns + "id");
            if (id != null) view.Id = Value("Id", id.Substring(id.IndexOf('/') + 1));
            if (element.Attribute(Ns + "text") != null) ((TextView)view).Text = (string)element.Attribute(Ns + "text");
            foreach (var child in element.Elements()) ((ViewGroup)view).AddView(Create(child, context));
            return view;
        }
    }
}
