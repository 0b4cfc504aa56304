/*
 * Lets the user drag a grid row to a new position and reports the move as a pair of data-source
 * indexes. As each row loads, the manager hooks its mouse-move and mouse-up events.
 * HandleMouseDown records a start point. The first row move of more than 4 units from that point
 * starts the drag: it captures the mouse on the grid and places two indicators in the adorner
 * panel. Grid mouse moves then track the hovered row and move the indicators. Mouse-up turns the
 * drop position into an index, raises ReorderRequested if the index changed, and EndDrag resets
 * all shared state.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using RowDragDrop_SL;

namespace RowDragDrop
{
    public class GridViewRowDragDropManager
    {
        #region Fields

        /// <summary>
        /// A drag starts only once the pointer has moved more than this distance from the
        /// mouse-down point along either axis.
        /// </summary>
        private const double MinimumHorizontalDragDistance = 4;

        private const double MinimumVerticalDragDistance = 4;

        /// <summary>
        /// The last row found under the pointer during a drag; it is kept when the pointer is over
        /// no row, and it is null between drags.
        /// </summary>
        private GridViewRow currentRow;

        /// <summary>
        /// The drop indicator and the row indicator exist only between PrepareElementToDrag and
        /// EndDrag.
        /// </summary>
        private FrameworkElement dropIndicator;

        private FrameworkElement rowIndicator;

        private readonly RadGridView gridView;

        /// <summary>
        /// Indicators are positioned with Canvas.Left and Canvas.Top, which only take effect when
        /// this panel is a Canvas.
        /// </summary>
        private Panel adornerPanel;
        
        /// <summary>
        /// Set by HandleMouseDown and cleared by EndDrag; while it is null, row mouse moves never
        /// start a drag.
        /// </summary>
        private Point? startingPoint;

        /// <summary>
        /// Non-null while a drag is in progress.
        /// </summary>
        public UIElement activeDraggedElement;

        #endregion

        #region Events

        /// <summary>
        /// Raised only when the drop index differs from the dragged row's original index.
        /// </summary>
        public event EventHandler<ReorderRequestedEventArgs> ReorderRequested;

        #endregion

        #region Constructors

        public GridViewRowDragDropManager(RadGridView gridView, Panel adornerPanel)
        {
            this.gridView = gridView;
            this.adornerPanel = adornerPanel;
            // Rows are hooked one by one as the grid loads them.
            this.gridView.RowLoaded += OnGridViewRowLoaded;
        }
        #endregion

        internal void PrepareElementToDrag(UIElement elementToDrag)
        {
            // RowMouseMove keeps firing after the threshold is passed, so this guard runs capture
            // and indicator setup once per drag.
            if (activeDraggedElement == null)
            {
                activeDraggedElement = elementToDrag;
                // Capture makes the grid keep receiving move and up events even after the pointer
                // leaves it.
                CaptureMouse();
                CreateIndicators(elementToDrag);
            }
        }

        private void CreateIndicators(UIElement elementToDrag)
        {
            CreateRowIndicator(elementToDrag);
            CreateDropIndicator(elementToDrag);
        }

        private void CaptureMouse()
        {
            gridView.MouseLeftButtonUp += ParentControl_MouseUp;
            gridView.MouseMove += ParentControl_MouseMove;
            gridView.CaptureMouse();
        }

        private GridViewRow GetRowFromHitTest(UIElement subTree, Point intersectionPoint)
        {
            // Returns the first GridViewRow among the elements at that point, or null if there is
            // none.
            return VisualTreeHelper
                        .FindElementsInHostCoordinates(intersectionPoint, subTree)
                        .Where(element => element is GridViewRow)
                        .FirstOrDefault()
                        as GridViewRow;
        }

        private void ParentControl_MouseMove(object sender, MouseEventArgs e)
        {
            GridViewRow hoverRow = GetRowFromHitTest(gridView, e.GetPosition(gridView));
            // Over a header or an empty area, the indicators stay where they last were.
            if (hoverRow != null)
            {
                this.currentRow = hoverRow;

                UpdateRowIndicatorPosition(e);
                UpdateIndicatorPosition(e);
            }
        }

        internal void ParentControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (this.activeDraggedElement == null)
                return;

            // No row was hovered after the drag started, so there is nothing to reorder.
            if (currentRow == null)
            {
                this.EndDrag();
                return;
            }

            GridViewRow activeRow = this.activeDraggedElement as GridViewRow;
            // The offset is 0 for the upper half of the hovered row and 1 for the lower half.
            int hoverOffset = GetRowPositionOffset(currentRow, e.GetPosition(currentRow));
            int oldIndex = GetRowIndex(activeRow);
            int newIndex = GetNewIndex(currentRow, oldIndex, hoverOffset);

            if (oldIndex != newIndex)
            {
                ReorderRequestedEventArgs args = new ReorderRequestedEventArgs(oldIndex, newIndex, activeRow.Record as DataRecord);
                OnReorderRequested(args);
            }

            this.EndDrag();
        }

        /// <summary>
        /// Uses the record's index in the data source, not its on-screen position.
        /// </summary>
        private int GetRowIndex(GridViewRow row)
        {
            DataRecord record = (DataRecord)row.Record;
            return record.DataSourceIndex;
        }

        /// <summary>
        /// Example: moving down from 2 and dropping on the upper half of row 5 gives 4; moving up
        /// from 5 and dropping on the lower half of row 2 gives 3.
        /// </summary>
        private int GetNewIndex(GridViewRow row, int oldIndex, int reorderOffset)
        {
            int hoverIndex = GetRowIndex(row);

            int indexSign = Math.Sign(hoverIndex - oldIndex);

            if (oldIndex == hoverIndex)
                return oldIndex;

            // When moving up, dropping on the lower half places the row after the hovered row.
            if (indexSign == -1 && reorderOffset == 1)
            {
                return hoverIndex + 1;
            }

            // When moving down, dropping on the upper half places the row before the hovered one,
            // which is hoverIndex - 1 once the dragged item has been taken out.
            if (indexSign == 1 && reorderOffset == 0)
            {
                return hoverIndex - 1;
            }

            return hoverIndex;
        }

        private void OnReorderRequested(ReorderRequestedEventArgs args)
        {
            if (this.ReorderRequested != null)
            {
                this.ReorderRequested(this, args);
            }
        }

        private void UpdateIndicatorPosition(MouseEventArgs e)
        {
            GridViewRow hoverRow = GetRowFromHitTest(gridView, e.GetPosition(gridView));
            int reorderingOffset = GetRowPositionOffset(hoverRow, e.GetPosition(hoverRow));

            // Example: with a 30-unit row and the pointer at y 20, the offset is 1, so the
            // indicator snaps to the row's bottom edge at y 30.
            double verticalOffset = hoverRow.ActualHeight * reorderingOffset;

            Point pointOnRow = new Point(0, verticalOffset);
            GeneralTransform transform = hoverRow.TransformToVisual(adornerPanel);
            Point adornerPosition = transform.Transform(pointOnRow);

            // Subtracting half its own height centres the indicator on the row edge.
            double verticalDifferenceBetweenIndicatorAndParent = dropIndicator.RenderSize.Height / 2;
            Canvas.SetTop(dropIndicator, adornerPosition.Y - verticalDifferenceBetweenIndicatorAndParent);
        }

        /// <summary>
        /// Resets the state, clears the indicators, releases capture and unhooks the grid handlers,
        /// so the next drag starts clean.
        /// </summary>
        private void EndDrag()
        {
            startingPoint = null;
            activeDraggedElement = null;
            currentRow = null;

            RemoveIndicators();
            UnCaptureMouse();
        }

        /// <summary>
        /// A mouse-down on a row in edit mode, or a second mouse-down while a start point is
        /// already set, cancels the drag instead of arming it.
        /// </summary>
        public void HandleMouseDown(object sender, MouseButtonEventArgs e)
        {
            var source = (sender as FrameworkElement);
            GridViewRow row = source.GetVisualParent<GridViewRow>();

            //Do not allow dragging of rows that are in edit mode
            if (row.IsInEditMode || startingPoint.HasValue)
            {
                EndDrag();
            }
            else
                startingPoint = e.GetPosition(sender as UIElement);
        }

        private void RowMouseMove(object sender, MouseEventArgs e)
        {
            UIElement elementToDrag = (UIElement)sender;

            if (IsReadyToDrag(e.GetPosition(elementToDrag)))
            {
                PrepareElementToDrag(elementToDrag);
            }
        }

        /// <summary>
        /// Runs EndDrag, which also discards a start point when the button is released before the
        /// threshold is reached.
        /// </summary>
        private void RowMouseUp(object sender, MouseButtonEventArgs e)
        {
            EndDrag();
        }

        private int GetRowPositionOffset(GridViewRow row, Point mouseIntersectionPoint)
        {
            int offset = 0;
            double rowMaxY = row.ActualHeight;

            // Example: with a 30-unit row, y 15 gives 0 and y 16 gives 1.
            if (mouseIntersectionPoint.Y > rowMaxY / 2)
            {
                offset++;
            }

            return offset;
        }

        private void RemoveIndicators()
        {
            // Removes every child of the adorner panel, not just the two indicators.
            adornerPanel.Children.Clear();
            rowIndicator = null;
            dropIndicator = null;
        }

        private void UnCaptureMouse()
        {
            gridView.ReleaseMouseCapture();
            gridView.MouseMove -= ParentControl_MouseMove;
            gridView.MouseLeftButtonUp -= ParentControl_MouseUp;
        }

        /// <summary>
        /// The row indicator follows the pointer's Y and stays at the panel's left edge.
        /// </summary>
        private void UpdateRowIndicatorPosition(MouseEventArgs args)
        {
            if (rowIndicator != null)
            {
                Point pointToAdorner = args.GetPosition(adornerPanel);
                Canvas.SetLeft(rowIndicator, 0);
                Canvas.SetTop(rowIndicator, pointToAdorner.Y);
            }
        }

        private void CreateDropIndicator(UIElement elementToDrag)
        {
            GeneralTransform transform = elementToDrag.TransformToVisual(adornerPanel);

            // Both indicators start at the mouse-down height inside the dragged element, mapped
            // into adorner coordinates.
            Point point = new Point(0, startingPoint.Value.Y);
            Point adornerPosition = transform.Transform(point);

            dropIndicator = new DropIndicator();

            SetUpIndicator(dropIndicator, elementToDrag, adornerPosition);
        }

        private void CreateRowIndicator(UIElement elementToDrag)
        {
            GeneralTransform transform = elementToDrag.TransformToVisual(adornerPanel);

            Point point = new Point(0, startingPoint.Value.Y);
            Point adornerPosition = transform.Transform(point);

            rowIndicator = new RowIndicator();

            SetUpIndicator(rowIndicator, elementToDrag, adornerPosition);
        }

        private void SetUpIndicator(FrameworkElement indicator, UIElement elementToDrag, Point adornerPosition)
        {
            // Copying the DataContext lets an indicator's template bind to the dragged row's data.
            FrameworkElement element = elementToDrag as FrameworkElement;
            if (element != null) 
                indicator.DataContext = element.DataContext;

            indicator.Width = elementToDrag.RenderSize.Width;
            indicator.Height = elementToDrag.RenderSize.Height;

            adornerPanel.Children.Add(indicator);
            Canvas.SetLeft(indicator, adornerPosition.X);
            Canvas.SetTop(indicator, adornerPosition.Y);
        }

        private bool IsReadyToDrag(Point position)
        {
            if (!startingPoint.HasValue || !MinimalDragDistanceExceeded(position))
                return false;

            return true;
        }
        private bool MinimalDragDistanceExceeded(Point position)
        {
            // Either axis alone is enough. Example: from (10,10) to (13,15), dy is 5, which is
            // more than 4, so this is true.
            return Math.Abs(position.X - startingPoint.Value.X) > MinimumHorizontalDragDistance
                || Math.Abs(position.Y - startingPoint.Value.Y) > MinimumVerticalDragDistance;
        }

        private void OnGridViewRowLoaded(object sender, Telerik.Windows.Controls.GridView.RowLoadedEventArgs e)
        {
            // Only GridViewRow instances are hooked.
            GridViewRow row = e.Row as GridViewRow;
            if (row != null)
            {
                SubscribeToEvents(row);
            }
        }

        private void SubscribeToEvents(GridViewRow row)
        {
            row.MouseMove += RowMouseMove;
            row.MouseLeftButtonUp += RowMouseUp;
        }
    }
}
