// Stand-in for Mono.Android's Android.Provider and Android.Database namespaces (MediaStore, Settings, cursors).
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Provider
{
    public sealed partial class Settings : Java.Lang.Object
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
    }

    public sealed partial class MediaStore : Java.Lang.Object
    {
        public partial class MediaColumns : Java.Lang.Object
        {
            public const string Data = "_data";
            public const string DateAdded = "date_added";
            public const string DateTaken = "datetaken";
            public const string DisplayName = "_display_name";
            public const string IsPending = "is_pending";
            public const string MimeType = "mime_type";
            public const string Orientation = "orientation";
            public const string RelativePath = "relative_path";
            public const string Size = "_size";
            public const string Title = "title";
        }

        public sealed partial class Images : Java.Lang.Object
        {
            public partial class ImageColumns : MediaColumns { }

            public sealed partial class Media : Java.Lang.Object
            {
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/images/media");
            }
        }

        public sealed partial class Video : Java.Lang.Object
        {
            public partial class VideoColumns : MediaColumns { }

            public sealed partial class Media : Java.Lang.Object
            {
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/video/media");
            }
        }
    }
}

namespace Android.Database
{
    public interface ICursor : IJavaObject
    {
        int Count { get; }
        int Position { get; }
        string[] GetColumnNames();
        bool IsAfterLast { get; }
        bool IsClosed { get; }
        bool MoveToFirst();
        bool MoveToNext();
        bool MoveToPosition(int position);
        int GetColumnIndex(string columnName);
        int GetColumnIndexOrThrow(string columnName);
        string GetString(int columnIndex);
        int GetInt(int columnIndex);
        long GetLong(int columnIndex);
        bool IsNull(int columnIndex);
        void Close();
    }

    public partial class MatrixCursor : Java.Lang.Object, ICursor
    {
        readonly List<object[]> mRows = new List<object[]>();

        public MatrixCursor(string[] columnNames) { ColumnNames = columnNames; }
        public string[] ColumnNames { get; }
        public int Count => mRows.Count;
        public int Position { get; private set; } = -1;
        public bool IsAfterLast => Position >= mRows.Count;
        public bool IsClosed { get; private set; }

        /// <summary>
        /// Keeps any row as given; Android's MatrixCursor throws when the number of values differs
        /// from the number of columns.
        /// </summary>
        public void AddRow(object[] columnValues) => mRows.Add(columnValues);
        public string[] GetColumnNames() => ColumnNames;
        public bool MoveToPosition(int position) { Position = Math.Max(-1, Math.Min(position, mRows.Count)); return Position >= 0 && Position < mRows.Count; }
        public bool MoveToFirst() => MoveToPosition(0);
        public bool MoveToNext() => MoveToPosition(Position + 1);
        public int GetColumnIndex(string columnName) => Array.IndexOf(ColumnNames, columnName);

        public int GetColumnIndexOrThrow(string columnName)
        {
            int i = GetColumnIndex(columnName);
            // Throws System.ArgumentException, where Android throws IllegalArgumentException.
            return i >= 0 ? i : throw new ArgumentException("column '" + columnName + "' does not exist");
        }

        /// <summary>
        /// Reading at position -1 or past the end throws ArgumentOutOfRangeException here, where
        /// Android throws CursorIndexOutOfBoundsException.
        /// </summary>
        object value(int column) => mRows[Position][column];
        public string GetString(int columnIndex) => value(columnIndex)?.ToString();
        public int GetInt(int columnIndex) => Convert.ToInt32(value(columnIndex));
        public long GetLong(int columnIndex) => Convert.ToInt64(value(columnIndex));
        public bool IsNull(int columnIndex) => value(columnIndex) == null;
        public void Close() => IsClosed = true;
        protected override void Dispose(bool disposing) { Close(); base.Dispose(disposing); }
    }
}
