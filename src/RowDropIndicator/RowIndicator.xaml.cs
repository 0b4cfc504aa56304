/*
 * Indicator control that follows the pointer while a row is dragged.
 */
using System.Windows;
using System.Windows.Controls;

namespace RowDragDrop_SL {
    public partial class RowIndicator : UserControl {

        #region Constructor
        public RowIndicator() {
            this.InitializeComponent();
        }
        #endregion
    }
}
