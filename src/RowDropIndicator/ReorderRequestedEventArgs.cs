/*
 * Carries the old and new data-source indexes of a row move, together with the record whose data
 * should move.
 */
using System;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace RowDragDrop_SL
{
    public class ReorderRequestedEventArgs : EventArgs
    {
        public int OldIndex { get; private set; }

        public int NewIndex { get; private set; }

        public DataRecord RecordToMove { get; private set; }

        public ReorderRequestedEventArgs(int oldIndex, int newIndex, DataRecord recordToMove)
        {
            this.OldIndex = oldIndex;
            this.NewIndex = newIndex;
            this.RecordToMove = recordToMove;
        }
    }
}
