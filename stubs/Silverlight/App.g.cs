// Stands in for the part that Silverlight's build generates from App.xaml.
using System;
using System.Windows;

namespace AplSharp.Silverlight
{
    public partial class App : Application
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/AplSharp;component/src/Silverlight/App.xaml", UriKind.Relative));
        }
    }
}
