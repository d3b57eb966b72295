/*
 * A formatted cell holding its text, with null stored as empty, and its column type. Width is the
 * text length in chars, which DisplayFormat uses to align columns.
 */
using System;

namespace Telsalin.AplSharp.Interpreter.Runtime
{
    internal struct DisplayCell
    {
        private string _Content;
        private ColumnType _Type;
        internal DisplayCell(string content, ColumnType type)
        {
            _Content = (content == null) ? "" : content;
            _Type = type;
        }

        internal string Content { get { return _Content; } }
        internal ColumnType Type { get { return _Type; } }
        internal int Width { get { return this.Content.Length; } }
    }
}
