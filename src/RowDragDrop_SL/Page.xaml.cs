/*
 * Fills the grid with sample customers and attaches a drag-drop manager that uses the Adorner
 * panel. It handles each reorder request by moving the data item inside the grid's source list and
 * rebinding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls.GridView;
using RowDragDrop;

namespace RowDragDrop_SL
{
    public partial class Page : UserControl
    {
        private GridViewRowDragDropManager dragDropManager;

        public Page()
        {
            InitializeComponent();
            GridView.ItemsSource = Customer.GetAll();

            dragDropManager = new GridViewRowDragDropManager(GridView, this.Adorner);
            dragDropManager.ReorderRequested += new EventHandler<ReorderRequestedEventArgs>(dragDropManager_ReorderRequested);
        }

        void dragDropManager_ReorderRequested(object sender, ReorderRequestedEventArgs e)
        {
            // A source that is not an IList cannot be reordered here, so the request is ignored.
            IList list = GridView.ItemsSource as IList;
            int newIndex = e.NewIndex;
            if (list != null)
            {
                list.Remove(e.RecordToMove.Data);
                // Removing the item first shortens the list. Example: with 100 items and NewIndex
                // 100, the count becomes 99, so the item is inserted at 99 and ends up last.
                if (list.Count < e.NewIndex)
                {
                    newIndex = list.Count;
                }
                list.Insert(newIndex, e.RecordToMove.Data);
                GridView.Rebind();
            }
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Forwards mouse-down so the manager can record the drag start point.
            dragDropManager.HandleMouseDown(sender, e);
        }
    }
}
