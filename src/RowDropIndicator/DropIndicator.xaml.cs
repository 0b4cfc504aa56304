/*
 * Indicator control that marks where a dragged row will be dropped.
 */
using System.Windows;
using System.Windows.Controls;

namespace RowDragDrop_SL
{
    public partial class DropIndicator : UserControl
    {
        public DropIndicator()
        {
            this.InitializeComponent();
        }
    }
}
