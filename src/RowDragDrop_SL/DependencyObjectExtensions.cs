using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace RowDragDrop_SL
{
    public static partial class DependencyObjectExtensions
    {
        public static TParent GetVisualParent<TParent>(this DependencyObject dependencyObject) where TParent : DependencyObject
        {
            return GetVisualParent<TParent>(dependencyObject, false);
        }
        public static TParent GetVisualParent<TParent, TRestriction>(this DependencyObject dependencyObject) where TParent : DependencyObject
        {

            DependencyObject currentParent = null;

            if (dependencyObject != null)
                currentParent = VisualTreeHelper.GetParent(dependencyObject);

            while ((currentParent != null) && ((!(currentParent is TParent)) || !(currentParent is TRestriction)))
                currentParent = VisualTreeHelper.GetParent(currentParent);

            return (TParent)currentParent;
        }

    }
}
