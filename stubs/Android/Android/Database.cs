// Stand-in for Mono.Android's Android.Database: cursors over rows of a query's result.
using System;
using System.Collections.Generic;

namespace Android.Database
{
    public interface ICursor : Android.Runtime.IJavaObject
    {
        int Count { get; }
        int Position { get; }
        bool MoveToFirst();
        bool MoveToNext();
        bool MoveToPosition(int position);
        int GetColumnIndex(string columnName);
        string GetString(int columnIndex);
        int GetInt(int columnIndex);
        long GetLong(int columnIndex);
        bool IsNull(int columnIndex);
        void Close();
        bool IsClosed { get; }
    }

    // A cursor over rows held in memory.
    public class MatrixCursor : Java.Lang.Object, ICursor
    {
        readonly string[] _columns;
        readonly List<object[]> _rows = new List<object[]>();
        int _position = -1;

        public MatrixCursor(string[] columnNames) { _columns = columnNames; }

        public void AddRow(object[] columnValues)
        {
            if (columnValues.Length != _columns.Length) throw new ArgumentException("columnNames.length = " + _columns.Length + ", columnValues.length = " + columnValues.Length);
            _rows.Add(columnValues);
        }

        public int Count => _rows.Count;
        public int Position => _position;
        public bool IsClosed { get; private set; }

        public bool MoveToPosition(int position)
        {
            if (position >= _rows.Count) { _position = _rows.Count; return false; }
            if (position < 0) { _position = -1; return false; }
            _position = position;
            return true;
        }

        public bool MoveToFirst() => MoveToPosition(0);
        public bool MoveToNext() => MoveToPosition(_position + 1);

        public int GetColumnIndex(string columnName) => Array.IndexOf(_columns, columnName);

        object Cell(int column)
        {
            if (IsClosed) throw new Java.Lang.IllegalStateException("cursor is closed");
            // This stub throws .NET's IndexOutOfRangeException for a position outside the rows.
            // Android's MatrixCursor throws CursorIndexOutOfBoundsException here.
            if (_position < 0 || _position >= _rows.Count) throw new IndexOutOfRangeException("Index " + _position + " requested, with a size of " + _rows.Count);
            if (column < 0 || column >= _columns.Length) throw new IndexOutOfRangeException("column " + column);
            return _rows[_position][column];
        }

        public string GetString(int columnIndex) => Cell(columnIndex)?.ToString();
        public int GetInt(int columnIndex) { var v = Cell(columnIndex); return v == null ? 0 : Convert.ToInt32(v); }
        public long GetLong(int columnIndex) { var v = Cell(columnIndex); return v == null ? 0 : Convert.ToInt64(v); }
        public bool IsNull(int columnIndex) => Cell(columnIndex) == null;
        public void Close() { IsClosed = true; }
    }
}
