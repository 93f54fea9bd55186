// Stand-in for Android's views and widgets, made by the stand-in phone from the app's layout files.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Widget;

namespace Android.Views
{
    public enum ViewStates { Visible, Invisible, Gone }

    public enum WindowFeatures { NoTitle = 1 }

    public class View
    {
        public View(Context context) => Context = context;
        public Context Context { get; }
        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public ViewGroup Parent { get; internal set; }
        public event EventHandler Click;
        public IEnumerable<View> Tree => new[] { this }.Concat((this as ViewGroup)?.Children.SelectMany(c => c.Tree) ?? new View[0]);
        public T FindViewById<T>(int id) where T : View => (T)Tree.FirstOrDefault(v => v.Id == id);
        public void SetMinimumWidth(int minWidth) { }
        public void SetMinimumHeight(int minHeight) { }
        public void Dispose() { }

        /// <summary>
        /// A view with no Click handler passes the click to its parent in this stub; Android's
        /// PerformClick does not pass it on.
        /// </summary>
        public void PerformClick()
        {
            if (Click != null) Click(this, EventArgs.Empty);
            else Parent?.PerformClick();
        }

        public override string ToString() => Phone.Name("Id", Id) + " | " + (this as TextView)?.Text + " | " + (this as TextView)?.TextColor + " | " + (this as ImageView)?.Image + " | " + Visibility;
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();
        public ViewGroup(Context context) : base(context) { }
        public int ChildCount => Children.Count;
        public View GetChildAt(int index) => Children[index];
        public void AddView(View child, int width, int height) => AddView(child);

        public void AddView(View child)
        {
            Children.Add(child);
            child.Parent = this;
        }

        public void RemoveAllViews()
        {
            Children.ForEach(c => c.Parent = null);
            Children.Clear();
        }

        public class LayoutParams
        {
            public const int MatchParent = -1;
        }
    }

    public class LayoutInflater
    {
        readonly Context context;
        public LayoutInflater(Context context) => this.context = context;

        /// <summary>
        /// Returns the inflated view even when it is attached, unlike Android, which returns root
        /// when attachToRoot is true.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Phone.Inflate(resource, context);
            if (attachToRoot) root.AddView(view);
            return view;
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        string text = "";
        internal Color? TextColor;
        public TextView(Context context) : base(context) { }
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public Typeface Typeface { get; set; }
        public void SetTextColor(Color color) => TextColor = color;
        public void SetMaxWidth(int maxPixels) { }

        public string Text
        {
            get => text;
            set
            {
                text = value;
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs());
            }
        }
    }

    public class ImageView : View
    {
        internal string Image;
        public ImageView(Context context) : base(context) { }
        public void SetImageResource(int resId) => Image = Phone.Name("Drawable", resId);
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
    }

    public class ScrollView : ViewGroup
    {
        public ScrollView(Context context) : base(context) { }
    }

    public enum ToastLength { Short, Long }

    public class Toast
    {
        readonly string text;
        Toast(string text) => this.text = text;
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() => Phone.Print("toast: " + text);
    }
}

namespace Android.Support.Design.Widget
{
    public class TextInputEditText : TextView
    {
        public TextInputEditText(Context context) : base(context) { }
    }
}

namespace Android.Webkit
{
    public class WebView : Views.ViewGroup
    {
        public WebView(Context context) : base(context) { }
        public void FreeMemory() { }
    }
}

namespace Android.Graphics
{
    public enum Color { Tomato, Teal }

    public class Typeface
    {
        public static Typeface CreateFromAsset(AssetManager mgr, string path)
        {
            using (mgr.Open(path)) return new Typeface();
        }
    }
}

namespace Android.Text
{
    public class AfterTextChangedEventArgs : EventArgs { }
}
