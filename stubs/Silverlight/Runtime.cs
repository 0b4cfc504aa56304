// Stand-in for the Silverlight 2 runtime: visual tree, layout, hit testing, mouse events and the XAML loader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;

[assembly: InternalsVisibleTo("Telerik.Windows.Controls.GridView")]

namespace System.Windows
{
    public record struct Point(double X, double Y);

    public record struct Size(double Width, double Height);

    public class DependencyObject
    {
    }

    public class UIElement : DependencyObject
    {
        internal static UIElement Captured;

        internal UIElement VisualParent;

        internal Point Offset;

        internal double Left, Top;

        public Size RenderSize { get; private set; }

        public bool IsHitTestVisible { get; set; } = true;

        public event MouseButtonEventHandler MouseLeftButtonDown, MouseLeftButtonUp;

        public event MouseEventHandler MouseMove;

        internal Point Position => VisualParent == null ? Offset : new Point(VisualParent.Position.X + Offset.X, VisualParent.Position.Y + Offset.Y);

        internal virtual IEnumerable<UIElement> VisualChildren => new UIElement[0];

        public GeneralTransform TransformToVisual(UIElement visual)
        {
            return new GeneralTransform { Delta = new Point(Position.X - visual.Position.X, Position.Y - visual.Position.Y) };
        }

        /// <summary>
        /// Capture is always taken and nothing is returned, whereas Silverlight's CaptureMouse
        /// returns a bool and can refuse capture.
        /// </summary>
        public void CaptureMouse()
        {
            Captured = this;
        }

        public void ReleaseMouseCapture()
        {
            if (Captured == this)
                Captured = null;
        }

        internal void Raise(string gesture, MouseButtonEventArgs e)
        {
            if (gesture == "move")
                MouseMove?.Invoke(this, e);
            else
                (gesture == "down" ? MouseLeftButtonDown : MouseLeftButtonUp)?.Invoke(this, e);
        }

        internal virtual void Arrange(UIElement parent, Point offset, Size size)
        {
            VisualParent = parent;
            Offset = offset;
            RenderSize = size;
            ArrangeChildren();
        }

        internal virtual void ArrangeChildren()
        {
            foreach (UIElement child in VisualChildren)
                child.Arrange(this, new Point(0, 0), RenderSize);
        }
    }

    public class FrameworkElement : UIElement
    {
        public string Name { get; set; }

        public object DataContext { get; set; }

        public double Width { get; set; } = double.NaN;

        public double Height { get; set; } = double.NaN;

        public double ActualHeight => RenderSize.Height;

        public object FindName(string name)
        {
            return Name == name ? this : VisualChildren.OfType<FrameworkElement>().Select(child => child.FindName(name)).FirstOrDefault(found => found != null);
        }

        internal override void Arrange(UIElement parent, Point offset, Size size)
        {
            base.Arrange(parent, offset, new Size(double.IsNaN(Width) ? size.Width : Width, double.IsNaN(Height) ? size.Height : Height));
        }
    }

    public class DataTemplate
    {
        internal Func<object> Build;

        public DependencyObject LoadContent()
        {
            return (DependencyObject)Build();
        }
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; internal set; }

        public bool Handled { get; set; }
    }

    public class Deployment
    {
        public static Deployment Current { get; } = new Deployment();

        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }

    public class Application
    {
        public event EventHandler<StartupEventArgs> Startup;

        public event EventHandler Exit;

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public UIElement RootVisual { get; set; }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string resource = resourceLocator.OriginalString.Split(";component/")[1];
            Build(XElement.Load(component.GetType().Assembly.GetManifestResourceStream(resource)), component, component);
        }

        internal void OnStartup()
        {
            Startup?.Invoke(this, new StartupEventArgs());
        }

        internal void OnExit()
        {
            Exit?.Invoke(this, EventArgs.Empty);
        }

        internal bool OnUnhandledException(Exception exception)
        {
            var args = new ApplicationUnhandledExceptionEventArgs { ExceptionObject = exception };
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }

        private static object Build(XElement element, object target, object root)
        {
            target ??= Activator.CreateInstance(TypeOf(element.Name));
            Type type = target.GetType();
            if (target is DataTemplate template)
            {
                XElement content = element.Elements().Single();
                template.Build = () => Build(content, null, root);
                return template;
            }
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.LocalName != "Class"))
            {
                var handler = type.GetEvent(attribute.Name.LocalName);
                var property = type.GetProperty(attribute.Name.LocalName);
                if (handler != null)
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, root, attribute.Value));
                else
                    property.SetValue(target, Convert.ChangeType(attribute.Value, property.PropertyType, CultureInfo.InvariantCulture));
            }
            foreach (XElement child in element.Elements())
            {
                string[] parts = child.Name.LocalName.Split('.');
                var property = type.GetProperty(parts.Length == 2 ? parts[1] : target is Panel ? "Children" : "Content");
                foreach (XElement item in parts.Length == 2 ? child.Elements() : new[] { child })
                {
                    if (property.GetValue(target) is IList list)
                        list.Add(Build(item, null, root));
                    else
                        property.SetValue(target, Build(item, null, root));
                }
            }
            return target;
        }

        private static Type TypeOf(XName name)
        {
            if (!name.NamespaceName.StartsWith("clr-namespace:"))
                return typeof(Application).Assembly.GetTypes().Single(t => t.IsPublic && t.Name == name.LocalName);
            string[] parts = name.NamespaceName.Substring("clr-namespace:".Length).Split(";assembly=");
            return Type.GetType(parts[0] + "." + name.LocalName + ", " + parts[1], true);
        }
    }
}

namespace System.Windows.Controls
{
    public class UserControl : FrameworkElement
    {
        public UIElement Content { get; set; }

        internal override IEnumerable<UIElement> VisualChildren => Content == null ? new UIElement[0] : new[] { Content };
    }

    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();

        internal override IEnumerable<UIElement> VisualChildren => Children;
    }

    public class Grid : Panel
    {
    }

    public class Canvas : Panel
    {
        public static void SetLeft(UIElement element, double length)
        {
            element.Left = length;
        }

        public static void SetTop(UIElement element, double length)
        {
            element.Top = length;
        }

        public static double GetLeft(UIElement element)
        {
            return element.Left;
        }

        public static double GetTop(UIElement element)
        {
            return element.Top;
        }

        /// <summary>
        /// Each child is placed at its Canvas Left and Top but offered zero space, so a child
        /// without an explicit Width or Height gets a zero size. A Silverlight Canvas arranges its
        /// children at their desired size.
        /// </summary>
        internal override void ArrangeChildren()
        {
            foreach (UIElement child in Children)
                child.Arrange(this, new Point(child.Left, child.Top), new Size(0, 0));
        }
    }
}

namespace System.Windows.Media
{
    public class GeneralTransform
    {
        internal Point Delta;

        public Point Transform(Point point)
        {
            return new Point(point.X + Delta.X, point.Y + Delta.Y);
        }
    }

    public static class VisualTreeHelper
    {
        public static DependencyObject GetParent(DependencyObject reference)
        {
            return (reference as UIElement)?.VisualParent;
        }

        public static IEnumerable<UIElement> FindElementsInHostCoordinates(Point intersectingPoint, UIElement subtree)
        {
            if (!subtree.IsHitTestVisible)
                return new UIElement[0];
            var hits = subtree.VisualChildren.Reverse().SelectMany(child => FindElementsInHostCoordinates(intersectingPoint, child)).ToList();
            Point position = subtree.Position;
            if (intersectingPoint.X >= position.X && intersectingPoint.X < position.X + subtree.RenderSize.Width
                && intersectingPoint.Y >= position.Y && intersectingPoint.Y < position.Y + subtree.RenderSize.Height)
                hits.Add(subtree);
            return hits;
        }
    }
}

namespace System.Windows.Input
{
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public class MouseEventArgs : EventArgs
    {
        internal Point Point;

        public Point GetPosition(UIElement relativeTo)
        {
            return new Point(Point.X - relativeTo.Position.X, Point.Y - relativeTo.Position.Y);
        }
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        /// <summary>
        /// The action runs at once, on the calling thread, before BeginInvoke returns, whereas
        /// Silverlight's Dispatcher queues it to run later on the UI thread.
        /// </summary>
        public void BeginInvoke(Action a)
        {
            a();
        }
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    public class HtmlWindow
    {
        /// <summary>
        /// The script is written to standard error and null is returned, instead of the script
        /// being run in the host page as Silverlight does.
        /// </summary>
        public object Eval(string code)
        {
            Console.Error.WriteLine(code);
            return null;
        }
    }
}
