/*
 * Each test gets a fresh App and Plugin, because xUnit creates a new instance of the class per
 * test. Mouse gestures go through Plugin.Mouse, and the results are read back through the visual
 * tree. Order hit-tests the centres of the first seven 24 px rows to read the displayed order, and
 * the Adorner panel shows which drag indicators are on screen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RowDragDrop;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Xunit;

namespace RowDragDrop_SL.Tests
{
    public class PageTests
    {
        private readonly App app = new App();

        private readonly Plugin plugin;

        public PageTests()
        {
            this.plugin = new Plugin(this.app);
        }

        private Page Page => (Page)this.app.RootVisual;

        private RadGridView GridView => (RadGridView)this.Page.FindName("GridView");

        private Panel Adorner => (Panel)this.Page.FindName("Adorner");

        /// <summary>
        /// Samples y = 12, 36, …, 156, the middle of each of the first seven rows, so it reports
        /// the order on screen rather than the order in ItemsSource.
        /// </summary>
        private string Order => string.Join(" ", Enumerable.Range(0, 7).Select(i => ((Customer)this.RowAt(24 * i + 12).DataContext).Age));

        private GridViewRow RowAt(double y)
        {
            // The hit list is topmost first, so First returns the row at that height even though
            // its cells are hit before it.
            return VisualTreeHelper.FindElementsInHostCoordinates(new Point(5, y), this.Page).OfType<GridViewRow>().First();
        }

        /// <summary>
        /// Every "up" gesture is followed by a check that the adorner is empty, so each drag test
        /// also checks that the indicators are removed on release.
        /// </summary>
        private void Gestures(string gestures)
        {
            foreach (string[] words in gestures.Split(", ").Select(gesture => gesture.Split(' ')))
            {
                this.plugin.Mouse(words[0], double.Parse(words[1]), double.Parse(words[2]));
                if (words[0] == "up")
                    Assert.Empty(this.Adorner.Children);
            }
        }

        [Fact]
        public void StartShowsTheHundredCustomersInOrder()
        {
            Assert.Equal(Enumerable.Range(1, 100).Select(i => "Customer " + i), ((IList<Customer>)this.GridView.ItemsSource).Select(c => c.Name));
            Assert.Equal("1 2 3 4 5 6 7", this.Order);
        }

        /// <summary>
        /// Rows span 24 px, so y = 50 is the upper half of the third row (48–72). Moving to 130
        /// lands in the upper half of the sixth row (120–144; half at 132), so customer 3 goes
        /// before customer 6. At 140 it goes after customer 6. Moving from 50 to 66 stays within
        /// its own row, so nothing changes.
        /// </summary>
        [Theory]
        [InlineData(50, 130, "1 2 4 5 3 6 7")]
        [InlineData(50, 140, "1 2 4 5 6 3 7")]
        [InlineData(130, 50, "1 2 6 3 4 5 7")]
        [InlineData(130, 70, "1 2 3 6 4 5 7")]
        [InlineData(50, 66, "1 2 3 4 5 6 7")]
        public void DraggingARowDropsItAtTheEdgeOfTheHalfUnderTheMouse(double from, double to, string order)
        {
            this.Gestures($"down 5 {from}, move 5 {from + 8}, move 5 {to}, up 5 {to}");

            Assert.Equal(order, this.Order);
        }

        [Fact]
        public void AnUnhandledErrorIsReportedToThePage()
        {
            // The error report reaches the page through HtmlWindow.Eval, which writes the script
            // to standard error. The stream is swapped for a StringWriter to capture it, and it is
            // restored before the asserts so that a failure still leaves the console intact.
            TextWriter console = Console.Error;
            var error = new StringWriter();
            Console.SetError(error);
            // Plugin.Run rethrows unless UnhandledException sets Handled, so the test also
            // requires the app to handle the error. The Order assertion shows that the drag still
            // completes.
            this.GridView.MouseLeftButtonDown += (sender, e) => throw new InvalidOperationException("Broken handler");

            this.Gestures("down 5 50, move 5 58, move 5 130, up 5 130");

            Console.SetError(console);
            Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight 2 Application Broken handler", error.ToString());
            Assert.Equal("1 2 4 5 3 6 7", this.Order);
        }

        [Fact]
        public void GetVisualParentFindsTheNearestAncestorOfTheTypes()
        {
            // The first hit at (5, 50) is the topmost element in the third row.
            var handle = (FrameworkElement)VisualTreeHelper.FindElementsInHostCoordinates(new Point(5, 50), this.Page).First();

            Assert.Same(this.RowAt(50), handle.GetVisualParent<GridViewRow>());
            Assert.Same(this.Page.Content, handle.GetVisualParent<FrameworkElement, Panel>());
        }

        /// <summary>
        /// At 130, the mouse is in the upper half of row 6, so the edge is its top (120). At 140,
        /// it is in the lower half, so the edge is its bottom (144). The row indicator's top
        /// follows the mouse's y, and the drop indicator is centred on the edge.
        /// </summary>
        [Theory]
        [InlineData(130, 120)]
        [InlineData(140, 144)]
        public void WhileDraggingTheIndicatorsFollowTheMouseAndTheHoveredEdge(double y, double edge)
        {
            this.Gestures($"down 5 50, move 5 58, move 5 {y}");

            var rowIndicator = this.Adorner.Children.OfType<RowIndicator>().Single();
            var dropIndicator = this.Adorner.Children.OfType<DropIndicator>().Single();
            Assert.Equal(y, Canvas.GetTop(rowIndicator));
            Assert.Equal("Customer 3", ((Customer)rowIndicator.DataContext).Name);
            Assert.Equal(edge, Canvas.GetTop(dropIndicator) + dropIndicator.RenderSize.Height / 2);
        }

        /// <summary>
        /// The first case moves 10 px but starts on a row in edit mode. The second moves only 4 px
        /// on each axis. The third releases the button before moving. None of them may show
        /// indicators or reorder rows.
        /// </summary>
        [Theory]
        [InlineData(true, "down 5 50, move 5 60, move 5 130, up 5 130")]
        [InlineData(false, "down 5 50, move 9 54, move 9 54, up 9 54")]
        [InlineData(false, "down 5 50, up 5 50, move 5 130, up 5 130")]
        public void NoDragStartsFromAnEditedRowASmallMoveOrAClick(bool editing, string gestures)
        {
            this.RowAt(50).IsInEditMode = editing;

            foreach (string gesture in gestures.Split(", "))
            {
                this.Gestures(gesture);
                Assert.Empty(this.Adorner.Children);
            }
            Assert.Equal("1 2 3 4 5 6 7", this.Order);
        }
    }
}
