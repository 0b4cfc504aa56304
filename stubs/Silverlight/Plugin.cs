// Stand-in for the Silverlight browser plug-in: starts the application, lays it out in 400 x 600 and takes mouse gestures.
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
    public class Plugin
    {
        private readonly Application application;

        public Plugin(Application application)
        {
            this.application = application;
            UIElement.Captured = null;
            this.Run(application.OnStartup);
        }

        public void Mouse(string gesture, double x, double y)
        {
            var args = new MouseButtonEventArgs { Point = new Point(x, y) };
            UIElement target = UIElement.Captured ?? VisualTreeHelper.FindElementsInHostCoordinates(args.Point, this.application.RootVisual).FirstOrDefault();
            this.Run(() =>
            {
                for (UIElement element = target; element != null; element = element.VisualParent)
                    element.Raise(gesture, args);
            });
        }

        public void Close()
        {
            this.Run(this.application.OnExit);
        }

        private void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception) when (this.application.OnUnhandledException(exception))
            {
            }
            // The layout size is fixed at 400 × 600 rather than taken from the host element, as in
            // the browser.
            this.application.RootVisual?.Arrange(null, new Point(0, 0), new Size(400, 600));
        }
    }
}
