// Stands in for Silverlight's element classes, which can't run here: only the members that
// AplSharp's files and XAML use. The layout itself is not rendered.
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public class SizeChangedEventArgs : EventArgs
    {
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }

        public event KeyEventHandler KeyDown;

        internal void OnKeyDown(KeyEventArgs e)
        {
            KeyDown?.Invoke(this, e);
        }
    }

    public class FrameworkElement : UIElement
    {
        internal Dictionary<string, object> Names;

        public string Name { get; set; }

        public Cursor Cursor { get; set; }

        public double MaxHeight { get; set; } = double.PositiveInfinity;

        public double ActualHeight { get; private set; }

        public event SizeChangedEventHandler SizeChanged;

        /// <summary>
        /// The element of that x:Name in the XAML this element was loaded from, or null.
        /// </summary>
        public object FindName(string name)
        {
            object element = null;
            Names?.TryGetValue(name, out element);
            return element;
        }

        /// <summary>
        /// Layout's part, which the stand-in does not render: the height the element was given,
        /// with SizeChanged when it changes.
        /// </summary>
        public void SetActualHeight(double height)
        {
            if (height == ActualHeight)
                return;
            ActualHeight = height;
            Application.Run(() => SizeChanged?.Invoke(this, new SizeChangedEventArgs()));
        }
    }
}

namespace System.Windows.Controls
{
    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextChangedEventArgs : EventArgs
    {
    }

    public class Control : FrameworkElement
    {
        public double FontSize { get; set; }

        public bool IsEnabled { get; set; } = true;

        /// <summary>
        /// A disabled control can't take the focus.
        /// </summary>
        public bool Focus()
        {
            return IsEnabled;
        }

        /// <summary>
        /// The plug-in's part when a key is pressed in this control: KeyDown with the key and the
        /// modifiers held, then the control's own handling if no handler took it. A disabled
        /// control gets no keys.
        /// </summary>
        public void PressKey(Key key, ModifierKeys modifiers)
        {
            if (!IsEnabled)
                return;
            var e = new KeyEventArgs(key);
            Keyboard.Modifiers = modifiers;
            try
            {
                Application.Run(() => OnKeyDown(e));
            }
            finally
            {
                Keyboard.Modifiers = ModifierKeys.None;
            }
            if (!e.Handled)
                OnUnhandledKey(key);
        }

        internal virtual void OnUnhandledKey(Key key)
        {
        }
    }

    public class UserControl : Control
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";

        public double FontSize { get; set; }
    }

    public class TextBox : Control
    {
        private string text = "";
        private int selectionStart;
        private int selectionLength;

        public event TextChangedEventHandler TextChanged;

        public bool AcceptsReturn { get; set; }

        /// <summary>
        /// A new text keeps the caret where it can and drops the selection; TextChanged follows.
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                value = value ?? "";
                if (value == text)
                    return;
                text = value;
                selectionStart = Math.Min(selectionStart, text.Length);
                selectionLength = 0;
                Application.Run(() => TextChanged?.Invoke(this, new TextChangedEventArgs()));
            }
        }

        public int SelectionStart
        {
            get { return selectionStart; }
            set
            {
                selectionStart = Math.Max(0, Math.Min(value, text.Length));
                selectionLength = Math.Min(selectionLength, text.Length - selectionStart);
            }
        }

        public int SelectionLength
        {
            get { return selectionLength; }
            set { selectionLength = Math.Max(0, Math.Min(value, text.Length - selectionStart)); }
        }

        /// <summary>
        /// Setting it replaces the selection and leaves the caret after the new text.
        /// </summary>
        public string SelectedText
        {
            get { return text.Substring(selectionStart, selectionLength); }
            set
            {
                var start = selectionStart;
                value = value ?? "";
                Text = text.Substring(0, start) + value + text.Substring(start + selectionLength);
                selectionStart = start + value.Length;
                selectionLength = 0;
            }
        }

        /// <summary>
        /// An Enter that no handler took starts a new line where the box accepts one; Silverlight's
        /// text box writes it as \r.
        /// </summary>
        internal override void OnUnhandledKey(Key key)
        {
            if (key == Key.Enter && AcceptsReturn)
                SelectedText = "\r";
        }
    }

    public class Grid : FrameworkElement
    {
    }

    public class DockPanel : FrameworkElement
    {
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement
    {
        public Brush Fill { get; set; }
    }
}

namespace System.Windows.Media
{
    public class Brush
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public struct Color
    {
        public byte A;
        public byte R;
        public byte G;
        public byte B;

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }
}

namespace System.Windows.Input
{
    public enum Key
    {
        Enter,
        Up,
        Down
    }

    [Flags]
    public enum ModifierKeys
    {
        None = 0,
        Alt = 1,
        Control = 2,
        Shift = 4
    }

    public static class Keyboard
    {
        /// <summary>
        /// The modifier keys held while a key is pressed.
        /// </summary>
        public static ModifierKeys Modifiers { get; internal set; }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class KeyEventArgs : EventArgs
    {
        public KeyEventArgs(Key key)
        {
            Key = key;
        }

        public Key Key { get; private set; }

        public bool Handled { get; set; }
    }

    public class Cursor
    {
    }

    public static class Cursors
    {
        public static Cursor Wait { get; } = new Cursor();
    }
}
