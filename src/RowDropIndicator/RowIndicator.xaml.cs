using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace RowDragDrop_SL {
    public partial class RowIndicator : UserControl {

        #region Constructor
        public RowIndicator() {
            this.InitializeComponent();
        }
        #endregion
    }
}
