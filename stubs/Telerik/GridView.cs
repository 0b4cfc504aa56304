// Stand-in for Telerik's RadGridView for Silverlight: records from ItemsSource, one 24 px row per record.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class RadGridView : FrameworkElement
    {
        private object itemsSource;

        private List<GridViewRow> rows;

        public event EventHandler<RowLoadedEventArgs> RowLoaded;

        public object ItemsSource
        {
            get { return itemsSource; }
            set { itemsSource = value; Rebind(); }
        }

        public List<GridViewColumn> Columns { get; } = new List<GridViewColumn>();

        public RadItemsControl ItemsControl { get; } = new RadItemsControl();

        public void Rebind()
        {
            rows = null;
        }

        internal override IEnumerable<UIElement> VisualChildren => rows ?? new List<GridViewRow>();

        internal override void ArrangeChildren()
        {
            if (rows == null)
            {
                ItemsControl.Records = ((IEnumerable)itemsSource).Cast<object>().Select((item, index) => new DataRecord { Data = item, DataSourceIndex = index }).ToList();
                rows = ItemsControl.Records.Select(record => new GridViewRow { Record = record, DataContext = record.Data, Cells = Columns.Select(column => (UIElement)column.CellTemplate.LoadContent()).ToList() }).ToList();
                foreach (GridViewRow row in rows)
                    RowLoaded?.Invoke(this, new RowLoadedEventArgs { Row = row });
            }
            // Each row gets a fixed height of 24 px at y = 24 × index, unlike the real grid, whose
            // row height comes from its layout and templates.
            for (int index = 0; index < rows.Count; index++)
                rows[index].Arrange(this, new Point(0, 24 * index), new Size(RenderSize.Width, 24));
        }
    }

    public class GridViewColumn
    {
        public DataTemplate CellTemplate { get; set; }
    }

    public class BaseItemsControl
    {
        public List<DataRecord> Records { get; internal set; } = new List<DataRecord>();
    }

    public class RadItemsControl : BaseItemsControl
    {
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewRow : FrameworkElement
    {
        internal List<UIElement> Cells;

        public DataRecord Record { get; internal set; }

        public bool IsInEditMode { get; set; }

        internal override IEnumerable<UIElement> VisualChildren => Cells;
    }

    public class RowLoadedEventArgs : EventArgs
    {
        public GridViewRow Row { get; internal set; }
    }
}

namespace Telerik.Windows.Data
{
    public class DataRecord
    {
        public object Data { get; internal set; }

        public int DataSourceIndex { get; internal set; }
    }
}
