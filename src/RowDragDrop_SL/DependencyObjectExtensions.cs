/*
 * Walks up the visual tree with VisualTreeHelper.GetParent, one parent at a time, and returns the
 * first ancestor of the requested type, or null at the root.
 */
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RowDragDrop_SL
{
    public static partial class DependencyObjectExtensions
    {
        public static TParent GetVisualParent<TParent>(this DependencyObject dependencyObject) where TParent : DependencyObject
        {
            return GetVisualParent<TParent>(dependencyObject, false);
        }
        /// <summary>
        /// With includeSelf true, the object itself is tested before its ancestors.
        /// </summary>
        public static TParent GetVisualParent<TParent>(this DependencyObject dependencyObject, bool includeSelf) where TParent : DependencyObject
        {

            DependencyObject currentParent = dependencyObject;

            if (dependencyObject != null && !includeSelf)
                currentParent = VisualTreeHelper.GetParent(dependencyObject);

            while ((currentParent != null) && !(currentParent is TParent))
                currentParent = VisualTreeHelper.GetParent(currentParent);

            return (TParent)currentParent;
        }
        /// <summary>
        /// Skips the object itself and returns the first ancestor that is both TParent and
        /// TRestriction, or null if there is none.
        /// </summary>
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
