// Stands in for the part that Silverlight's build generates from MainPage.xaml: the x:Name
// fields, which LoadComponent fills, and InitializeComponent.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace AplSharp.Silverlight
{
    public partial class MainPage : UserControl
    {
        internal DockPanel Panel;
        internal TextBox Output;
        internal TextBlock Prompt;
        internal TextBox Input;
        internal UserControl OverlayControl;
        internal Rectangle Overlay;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/AplSharp;component/src/Silverlight/MainPage.xaml", UriKind.Relative));
        }
    }
}
