// Stands in for Silverlight's System.Windows application model, which can't run here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;
using System.Xml.Linq;

namespace System.Windows
{
    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception exception, bool handled)
        {
            ExceptionObject = exception;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }

        public bool Handled { get; set; }
    }

    /// <summary>
    /// The base of everything with a Dispatcher: here every object shares the one UI dispatcher.
    /// </summary>
    public class DependencyObject
    {
        public Dispatcher Dispatcher
        {
            get { return Dispatcher.UI; }
        }
    }

    public class Deployment : DependencyObject
    {
        public static Deployment Current { get; } = new Deployment();
    }

    public class Application
    {
        public Application()
        {
            Current = this;
            // The plug-in's UI thread posts through the dispatcher, so BackgroundWorker brings its
            // completion back there.
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Dispatcher.UI));
        }

        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }

        /// <summary>
        /// The plug-in runs in the browser; this stand-in does too.
        /// </summary>
        public bool IsRunningOutOfBrowser
        {
            get { return false; }
        }

        public event StartupEventHandler Startup;

        public event EventHandler Exit;

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// The plug-in's part: raises Startup; an exception escaping it is reported as unhandled.
        /// </summary>
        public void Start()
        {
            Run(() => Startup?.Invoke(this, new StartupEventArgs()));
        }

        /// <summary>
        /// The plug-in's part: raises Exit.
        /// </summary>
        public void Stop()
        {
            Exit?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Runs plug-in work; an exception that escapes goes to UnhandledException, and is thrown
        /// on only when no handler marks it handled.
        /// </summary>
        internal static void Run(Action work)
        {
            try
            {
                work();
            }
            catch (Exception exception)
            {
                var e = new ApplicationUnhandledExceptionEventArgs(exception, false);
                Current?.UnhandledException?.Invoke(Current, e);
                if (!e.Handled)
                    throw;
            }
        }

        /// <summary>
        /// Reads the XAML embedded in the component's assembly under the file name of the locator,
        /// creates its elements, sets the attributes they have as properties, attaches the handlers
        /// it names to the component's methods, and fills the component's fields of the x:Name
        /// names. Property elements (Grid.ColumnDefinitions) and attached properties are layout,
        /// which is not rendered, and are passed over.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var assembly = component.GetType().Assembly;
            var fileName = Path.GetFileName(resourceLocator.OriginalString);
            XElement root;
            using (var stream = assembly.GetManifestResourceStream(fileName))
                root = XElement.Load(stream);

            var names = new Dictionary<string, object>();
            Load(root, component, component, names);
            var element = component as FrameworkElement;
            if (element != null)
                element.Names = names;
        }

        private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static readonly string[] PresentationNamespaces = { "System.Windows.Controls", "System.Windows.Shapes", "System.Windows" };

        private static void Load(XElement xaml, object element, object component, Dictionary<string, object> names)
        {
            var type = element.GetType();
            foreach (var attribute in xaml.Attributes())
            {
                var name = attribute.Name.LocalName;
                if (attribute.IsNamespaceDeclaration || name.Contains("."))
                    continue;
                if (attribute.Name.Namespace == Xaml)
                {
                    if (name == "Name")
                        Name(element, attribute.Value, component, names);
                    continue;
                }

                var handler = type.GetEvent(name);
                var property = type.GetProperty(name);
                if (handler != null)
                {
                    var method = component.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    handler.AddEventHandler(element, Delegate.CreateDelegate(handler.EventHandlerType, component, method));
                }
                else if (property != null && property.CanWrite)
                {
                    var value = property.PropertyType.IsEnum
                        ? Enum.Parse(property.PropertyType, attribute.Value)
                        : Convert.ChangeType(attribute.Value, property.PropertyType, System.Globalization.CultureInfo.InvariantCulture);
                    property.SetValue(element, value);
                }
            }

            foreach (var child in xaml.Elements())
            {
                if (!child.Name.LocalName.Contains("."))
                    Load(child, Create(child.Name), component, names);
            }
        }

        private static void Name(object element, string name, object component, Dictionary<string, object> names)
        {
            names[name] = element;
            var frameworkElement = element as FrameworkElement;
            if (frameworkElement != null)
                frameworkElement.Name = name;
            var field = component.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            field?.SetValue(component, element);
        }

        private static object Create(XName name)
        {
            var assembly = typeof(Application).Assembly;
            var clrNamespace = name.NamespaceName.StartsWith("clr-namespace:")
                ? new[] { name.NamespaceName.Substring("clr-namespace:".Length).Split(';')[0] }
                : PresentationNamespaces;
            foreach (var ns in clrNamespace)
            {
                var type = assembly.GetType(ns + "." + name.LocalName);
                if (type != null)
                    return Activator.CreateInstance(type);
            }
            throw new InvalidOperationException("Unknown XAML element " + name);
        }
    }
}
