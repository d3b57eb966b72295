using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AplSharp.Silverlight;
using Telsalin.AplSharp.Interpreter;
using Xunit;

namespace AplSharp.Tests
{
    /// <summary>
    /// The application, started as the host starts it on the Silverlight stand-in.
    /// </summary>
    public class AppTests : IDisposable
    {
        /// <summary>
        /// Saved so Dispose can put back the synchronization context the test thread had before the
        /// app started.
        /// </summary>
        private readonly SynchronizationContext context = SynchronizationContext.Current;
        private readonly App app;
        private readonly FrameworkElement page;
        private readonly TextBox input;
        private readonly TextBox output;

        public AppTests()
        {
            app = new App();
            app.Start();
            page = (FrameworkElement)app.RootVisual;
            input = (TextBox)page.FindName("Input");
            output = (TextBox)page.FindName("Output");
            // Each test starts only once the input is enabled again, after the start-up work has
            // run.
            WaitUntilIdle();
        }

        public void Dispose()
        {
            SynchronizationContext.SetSynchronizationContext(context);
        }

        private void WaitUntilIdle()
        {
            // Pumps the page's dispatcher until the input is enabled; the page disables it while a
            // command runs.
            page.Dispatcher.Run(() => input.IsEnabled);
        }

        private string Type(string text, ModifierKeys modifiers = ModifierKeys.None)
        {
            // Only the text this command appended is returned. For example, output "W" before and
            // "W\n      1+2\n3\n" after gives "\n      1+2\n3\n". This holds only while the output
            // grows at its end.
            var before = output.Text;
            // SelectedText inserts at the caret, so lines typed with Shift+Enter stay in the
            // input.
            input.SelectedText = text;
            input.PressKey(Key.Enter, modifiers);
            WaitUntilIdle();
            return output.Text.Substring(before.Length);
        }

        [Fact]
        public void StartShowsTheWelcomeWithTheEngineVersion()
        {
            Assert.IsType<MainPage>(page);
            var version = typeof(AplInterpreter).Assembly.GetName().Version.ToString();
            Assert.StartsWith("AplSharp, engine version " + version + "\n", output.Text);
            Assert.DoesNotContain("X.X.X.XXXXX", output.Text);
            Assert.DoesNotContain("42", output.Text);
        }

        [Fact]
        public void EnterRunsTheCommand()
        {
            // The command is echoed indented by six spaces, and its result follows on the next
            // line. Blank input runs nothing and prints nothing.
            Assert.Equal("\n      1+2\n3\n", Type("1+2"));
            Assert.Equal("", input.Text);
            Assert.Equal("", Type("   "));
            Assert.Equal("", input.Text);

            // Shift+Enter adds a "\r" line break instead of running, and the next Enter runs both
            // lines.
            Assert.Equal("", Type("x←1", ModifierKeys.Shift));
            Assert.Equal("x←1\r", input.Text);
            Assert.Equal("\n      x←1\n      x+1\n2\n", Type("x+1"));

            // Enter with Control or Alt neither runs the input nor adds a line.
            Assert.Equal("", Type("2", ModifierKeys.Control));
            Assert.Equal("", Type("", ModifierKeys.Alt));
            Assert.Equal("2", input.Text);
        }

        [Fact]
        public void AnInterpreterErrorIsShown()
        {
            Assert.Equal("\n      y\nValue error: y", Type("y"));
        }

        [Fact]
        public void HistoryRecallsEarlierCommands()
        {
            Type("1");
            Type("2");
            input.PressKey(Key.Up, ModifierKeys.Control);
            Assert.Equal("2", input.Text);
            // The caret lands at the end of the recalled command.
            Assert.Equal(1, input.SelectionStart);
            input.PressKey(Key.Up, ModifierKeys.Control);
            // Going back past the oldest command stays on it.
            input.PressKey(Key.Up, ModifierKeys.Control);
            Assert.Equal("1", input.Text);
            input.PressKey(Key.Down, ModifierKeys.Control);
            Assert.Equal("2", input.Text);
            // Going forward past the newest command gives an empty input, and Up without Control
            // recalls nothing.
            input.PressKey(Key.Down, ModifierKeys.Control);
            Assert.Equal("", input.Text);
            input.PressKey(Key.Up, ModifierKeys.None);
            Assert.Equal("", input.Text);
        }

        [Fact]
        public void CommandBufferStaysWithinItsCommands()
        {
            var buffer = new CommandBuffer();
            Assert.Equal("", buffer.Command);
            buffer.MoveBack();
            Assert.Equal("", buffer.Command);
            buffer.Add("a");
            buffer.Add("b");
            buffer.MoveBack();
            buffer.MoveBack();
            buffer.MoveBack();
            Assert.Equal("a", buffer.Command);
            buffer.MoveForward();
            buffer.MoveForward();
            buffer.MoveForward();
            Assert.Equal("", buffer.Command);
            buffer.MoveBack();
            Assert.Equal("b", buffer.Command);
        }

        [Fact]
        public void EnterInTheOutputCopiesItsSelectionIntoTheInput()
        {
            Type("1 2 3");
            input.Text = "+/";
            input.SelectionStart = 2;
            // The output ends in "1 2 3\n", so Length-6 with length 5 selects "1 2 3". It goes in
            // at the input's caret, after "+/".
            output.SelectionStart = output.Text.Length - 6;
            output.SelectionLength = 5;
            output.PressKey(Key.Enter, ModifierKeys.None);
            Assert.Equal("+/1 2 3", input.Text);
            Assert.Equal(0, output.SelectionLength);
        }

        [Fact]
        public void TheOutputKeepsItsLast500Lines()
        {
            // The echo line plus 600 result rows exceed the limit. Split gives 500 items, the last
            // one empty after the final "\n", so lines[498] is the last row.
            Type("⍪⍳600");
            var lines = output.Text.Split('\n');
            Assert.Equal(500, lines.Length);
            Assert.Equal("599", lines[498]);
        }

        [Fact]
        public void InputIsDisabledAndTheOverlayShownWhileACommandRuns()
        {
            var overlay = (UIElement)page.FindName("Overlay");
            input.Text = "1+2";
            input.PressKey(Key.Enter, ModifierKeys.None);
            Assert.False(input.IsEnabled);
            Assert.Equal(Visibility.Visible, overlay.Visibility);
            WaitUntilIdle();
            Assert.True(input.IsEnabled);
            Assert.Equal(Visibility.Collapsed, overlay.Visibility);
        }

        [Fact]
        public void InputTakesAtMostHalfThePanel()
        {
            var panel = (FrameworkElement)page.FindName("Panel");
            input.SetActualHeight(100);
            panel.SetActualHeight(600);
            // The input may take 600/2 = 300; the output gets the panel minus the input's actual
            // height, 600 - 100 = 500.
            Assert.Equal(300, input.MaxHeight);
            Assert.Equal(500, output.MaxHeight);
        }

        [Fact]
        public void AnUnhandledExceptionIsReportedToThePageAndTheProgramGoesOn()
        {
            var error = new StringWriter();
            var standardError = Console.Error;
            Console.SetError(error);
            try
            {
                // Thrown on the dispatcher. The report goes to Console.Error, which is captured
                // here and restored in the finally block so later tests write to the real stream.
                page.Dispatcher.BeginInvoke(() => throw new InvalidOperationException("boom"));
                WaitUntilIdle();
            }
            finally
            {
                Console.SetError(standardError);
            }
            Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight Application boom", error.ToString());
            // After the error, the page still runs commands.
            Assert.Equal("\n      1+2\n3\n", Type("1+2"));
        }
    }
}
