// Stand-in for Android's call log provider, cursor, URI and date classes, run by the stand-in phone.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Database;

namespace Android.Net
{
    public class Uri
    {
        readonly string uri;
        Uri(string uri) => this.uri = uri;
        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => uri;
    }
}

namespace Android.Provider
{
    public static class CallLog
    {
        public static class Calls
        {
            public const string Number = "number", CachedName = "name", Type = "type", Date = "date", New = "new", Duration = "duration";
        }
    }
}

namespace Android.Content
{
    public class ContentResolver
    {
        /// <summary>
        /// Projection, selection and its arguments are ignored in this stub, unlike Android, which
        /// filters columns and rows by them.
        /// </summary>
        public ICursor Query(Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            if (uri.ToString() != "content://call_log/calls") throw new ArgumentException("Unknown URI " + uri);
            var order = sortOrder.Split(' ');
            var column = Array.IndexOf(Phone.Columns, order[0]);
            var comparer = Comparer<string>.Create((a, b) => long.TryParse(a, out var x) && long.TryParse(b, out var y) ? x.CompareTo(y) : string.CompareOrdinal(a, b));
            return new Cursor(order.Length > 1 && order[1] == "DESC" ? Phone.Calls.OrderByDescending(r => r[column], comparer) : Phone.Calls.OrderBy(r => r[column], comparer));
        }
    }
}

namespace Android.Database
{
    public interface ICursor
    {
        bool MoveToNext();
        int GetColumnIndex(string columnName);
        string GetString(int columnIndex);
    }

    class Cursor : ICursor
    {
        readonly List<string[]> rows;
        int position = -1;
        public Cursor(IEnumerable<string[]> rows) => this.rows = rows.ToList();
        public bool MoveToNext() => ++position < rows.Count;
        public int GetColumnIndex(string columnName) => Array.IndexOf(Phone.Columns, columnName);
        public string GetString(int columnIndex) => rows[position][columnIndex];
    }
}

namespace Android.Icu.Text
{
    public class SimpleDateFormat
    {
        readonly string pattern;
        public SimpleDateFormat(string pattern) => this.pattern = pattern;
        public string Format(Java.Util.Date date) => DateTimeOffset.FromUnixTimeMilliseconds(date.Time).LocalDateTime.ToString(pattern, CultureInfo.InvariantCulture);
    }
}

namespace Java.Util
{
    public class Date
    {
        public Date(long date) => Time = date;
        public long Time { get; }
    }
}

namespace Java.IO
{
    public class File
    {
        readonly string path;
        public File(string pathname) => path = pathname;
        public override string ToString() => path;
    }
}
