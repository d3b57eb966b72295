/*
 * Runs an APL session console in a Silverlight page. Enter in Input records the command, echoes it
 * into Output with the prompt indent and passes it to
 * AplInterpreter.InterpretInBackground_Blocking with CallAplCompleted as the callback. Interpreter
 * output goes through AplConsole.Out to DisplayText, which posts it to the GUI dispatcher, and the
 * appended text is cut back to its last 500 lines. CallApl sets the shared EchoToSession and
 * GuiDispatcher fields, so it must run before DisplayText or the browser focus path uses them.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Telsalin.AplSharp.Interpreter;
using Telsalin.AplSharp.Interpreter.Runtime;

namespace AplSharp.Silverlight
{
    /// <summary>
    /// Shape used to pass output text through Dispatcher.BeginInvoke to UpdateDisplay.
    /// </summary>
    internal delegate void UpdateDisplayDelegate(object arg);

    public partial class MainPage : UserControl
    {
        /// <summary>
        /// Spaces as wide as the prompt, used to indent each echoed command line.
        /// </summary>
        String Prefix;
        /// <summary>
        /// Taken from Output in CallApl and null until the first call, which is why the constructor
        /// calls CallApl before SetFocusToInput.
        /// </summary>
        Dispatcher GuiDispatcher;
        /// <summary>
        /// When false, DisplayText drops all interpreter output, including errors from
        /// CallAplCompleted.
        /// </summary>
        Boolean EchoToSession;
        ICommandBuffer CommandBuffer = new CommandBuffer();

        public MainPage()
        {
            InitializeComponent();

            Prompt.Text = "      ";
            
            var fontSize = 16;
            Output.FontSize = fontSize;
            Input.FontSize = fontSize;
            Prompt.FontSize = fontSize;

            // With the six-space prompt this gives a six-space indent.
            Prefix = new String(' ', Prompt.Text.Length);
            // Must come before the first CallApl so that interpreter output already reaches
            // DisplayText.
            InitAplSharp();

            // NOTE: This may look odd
            // We do this to:
            // (a) Initialize Silverlight for the first time
            // (b) Initialize the language
            CallApl("21+21", false);

            // Sets Output.Text outright, replacing anything already in Output.
            DisplayWelcomeMessage();

            // An alpha of 10 out of 255 gives a faint dark tint over the page while a command
            // runs.
            Overlay.Fill = new SolidColorBrush(Color.FromArgb(10, 0, 0, 0));

            SetFocusToInput();
        }

        void SetFocusToInput()
        {
            // Out of browser a single Focus call is made. In the browser a second call is also
            // queued on the dispatcher to run after the current work item, which needs
            // GuiDispatcher to be set.
            if(Application.Current.IsRunningOutOfBrowser == true)
            {
                Input.Focus();
            }
            else
            {
                Input.Focus();
                GuiDispatcher.BeginInvoke(delegate{ Input.Focus(); });
            }
        }

        void DisplayWelcomeMessage()
        {

            // LOAD WELCOME TEXT
            String assemblyPath = "AplSharp.Silverlight.";
            // Manifest resource names are the default namespace plus the file name. If the
            // resource is missing the stream is null and the StreamReader constructor throws.
            String welcomeTextPath = assemblyPath + "Welcome.txt";

            var assembly = typeof(MainPage).Assembly;
            var resourceStream = assembly.GetManifestResourceStream(welcomeTextPath);
            String welcomeText;

            using (StreamReader reader = new StreamReader(resourceStream))
            {
                welcomeText = reader.ReadToEnd();
            }

            // The placeholder in the text becomes the interpreter assembly's four-part version.
            Output.Text = welcomeText.Replace("X.X.X.XXXXX", GetEngineVersion());
        }

        String GetEngineVersion()
        {
            var apl = typeof(AplInterpreter).Assembly;
            var aplName = new AssemblyName(apl.FullName);
            return aplName.Version.ToString();
        }

        void InitAplSharp()
        {
            AplConsole.Reset();
            AplConsole.Out = new OutputCatcher(DisplayText);
        }
        
        /// <summary>
        /// Moving the caret to the end keeps the newest output in view after every change.
        /// </summary>
        void Output_TextChanged(object sender, TextChangedEventArgs e)
        {
            // HACK: Because the text we display resets itself!!
            // We need to stick in silverlight if the scrollbars ever disappears
            Output.SelectionStart = Output.Text.Length; 
        }

        void Output_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            
            // HACK: Because the text we display may resets itself!!
            // We need to stick in silverlight if the scrollbars ever disappears
            Output.SelectionStart = Output.Text.Length; 
        }

        void DockPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Let the Input use at most half the available screen. 
            var actualMax = Panel.ActualHeight / 2.0;
            Input.MaxHeight = actualMax;

            actualMax = Panel.ActualHeight - Input.ActualHeight;
            Output.MaxHeight = actualMax;
        }

        void Input_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter: // Enter
                    e.Handled = HandleEnter(Keyboard.Modifiers);
                    break;
                case Key.Up: // Arrow Up
                    // Only Ctrl+Up walks the history. A plain arrow stays unhandled and is left to
                    // the text box.
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        CommandBuffer.MoveBack();
                        Input.Text = CommandBuffer.Command;
                        Input.SelectionStart = Input.Text.Length;
                        e.Handled = true;
                    }
                    break;
                case Key.Down: // Arrow Down
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        // Stepping past the newest entry yields an empty string, which clears
                        // Input.
                        CommandBuffer.MoveForward();
                        Input.Text = CommandBuffer.Command;
                        Input.SelectionStart = Input.Text.Length;
                        e.Handled = true;
                    }
                    break;
            }
        }

        void Output_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter: // Enter
                    // Copies the text selected in Output into Input at its caret, replacing any
                    // selection there.
                    Input.SelectedText = Output.SelectedText;
                    Output.SelectionLength = 0;
                    SetFocusToInput();
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Returns whether the key was consumed. Plain Enter submits, Shift+Enter is left to the
        /// text box to add a newline, and any other modifier swallows the key.
        /// </summary>
        Boolean HandleEnter(ModifierKeys modifiers)
        {
            if(modifiers == ModifierKeys.None)
            {
                var command = Input.Text.Trim();
                // Blank or whitespace-only input is neither recorded nor run, but Input is still
                // cleared.
                if(command != "")
                {
                    CommandBuffer.Add(command);
                    DisplayCommand(command);
                    CallApl(command);
                }

                Input.Text = "";
                return true;
            }

            if(modifiers == ModifierKeys.Shift)
            {
                return false; // Do not handle this so we create a new line
            } 

            return true; // The default is to ignore the enter key
        }

        void CallApl(String apl)
        {
            CallApl(apl, true);
        }

        void CallApl(String apl, Boolean echoToSession)
        {
            EchoToSession = echoToSession;
            GuiDispatcher = this.Output.Dispatcher;
            // Shows the overlay and disables Input, and moves focus to OverlayControl so that keys
            // do not reach the input while the interpreter runs. CallAplCompleted undoes each
            // step.
            Overlay.Visibility = System.Windows.Visibility.Visible;
            this.Cursor = Cursors.Wait;
            Overlay.Cursor = Cursors.Wait;
            Input.IsEnabled = false;
            OverlayControl.Cursor = Cursors.Wait;
            OverlayControl.Focus();
            AplInterpreter.InterpretInBackground_Blocking(apl, AplSpace.GlobalSpace, CallAplCompleted);
        }

        private void CallAplCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if(e.Error != null)
            {
                // Goes through DisplayText, so the error is shown only when EchoToSession is true.
                DisplayText(e.Error.Message);
            }

            this.Cursor = null;
            Input.IsEnabled = true;
            Overlay.Cursor = null;
            OverlayControl.Cursor = null;
            Overlay.Visibility = System.Windows.Visibility.Collapsed;
            SetFocusToInput();
        }

        void DisplayCommand(String command)
        {
            // Each line then gets the prompt indent, so "a\nb" is shown as "      a" and "      b"
            // on two lines.
            command = command.Replace("\r\n", "\n").Replace("\r", "\n"); // Use just \n as the newline.
            
            StringBuilder builder = new StringBuilder();
            builder.Append(Output.Text);
            builder.Append("\n");
            builder.Append(Prefix);
            builder.Append(command.Replace("\n", "\n"+Prefix));
            builder.Append("\n");

            ReplaceOutputText(builder.ToString());
        }

        void DisplayText(String text)
        {
            if (EchoToSession == true)
            {
                // Posting to the dispatcher keeps the change to Output on the GUI thread, wherever
                // OutputCatcher is called from.
                GuiDispatcher.BeginInvoke(new UpdateDisplayDelegate(UpdateDisplay), text);
            }
        }

        void UpdateDisplay(object arg)
        {
            String appendText = (String)arg;
            appendText = appendText.Replace("\r\n", "\n").Replace("\r", "\n"); // Use just \n as the newline.

            ReplaceOutputText(Output.Text + appendText);
        }

        private void ReplaceOutputText(String newText)
        {
            const int NUMBER_OF_LAST_LINES = 500;
            // Keeps only the text after the 500th newline from the end. With fewer newlines the
            // search gives -1 and the whole text is kept, as it is when that newline is at index
            // 0.
            int newlineIndex = FindNthNewlineFromEnd(newText, NUMBER_OF_LAST_LINES);
            if (newlineIndex <= 0)
            {
                Output.Text = newText;
            }
            else
            {
                Output.Text = newText.Substring(newlineIndex + 1);
            }
        }

        /// <summary>
        /// Scans backward with LastIndexOf, counting newlines. For "a\nb\nc" and numberOf 2 it
        /// finds index 3 and then index 1, and returns 1, so the caller keeps "b\nc". Returns -1
        /// when there are too few newlines or numberOf is zero or less.
        /// </summary>
        static int FindNthNewlineFromEnd(String s, int numberOf)
        {
            const char newLineChar = '\n';
            long countInstances = 0;

            int i = s.Length - 1;
            
            // The i >= 0 test stops LastIndexOf from being called with a negative start after the
            // decrement. It also skips the loop for an empty string.
            while (i >= 0 && (i = s.LastIndexOf(newLineChar, i)) != -1)
            {
                countInstances++;
                if (countInstances == numberOf)
                {
                    return i;
                }
                i--;
            }
            return -1;
        }
    }
}
