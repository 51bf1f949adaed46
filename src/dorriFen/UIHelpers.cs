using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace dorriFen {
    /// <summary>
    /// Helpers that walk the element tree upward from a starting element or downward through its
    /// visual children.
    /// </summary>
    public static class UIHelpers {
        /// <summary>
        /// Returns the nearest ancestor of type T, excluding the child itself, or null when the
        /// root is reached first.
        /// </summary>
        public static T TryFindParent<T>(DependencyObject child) where T: DependencyObject {
            // get parent element
            var parentObject = GetParentObject(child);

            // Have we reached top? 
            if (parentObject == null) return null;

            // is parent object required type or not
            var parent = parentObject as T;
            if (parent != null) return parent;                       // return required type when found

            // not what is wanted so keep going up the tree
            return TryFindParent<T>(parentObject);
        }

        public static DependencyObject GetParentObject(DependencyObject child) {
            // check if child is null and if so return null
            if(child == null) return null;

            /*
             * We can't use VisualTreeHelper during initialization or we will get an exception. 
             * So we'll use LogicalTreeHelper until we find a Visual. 
             * Then we'll switch to VisualTreeHelper.
             */
            if(child is ContentElement) {
                // A content element's parent comes from ContentOperations first; the logical
                // Parent is the fallback when that yields null.
                var parent = ContentOperations.GetParent(child as ContentElement);
                if(parent != null) return parent;

                var fce = child as FrameworkContentElement;
                return fce?.Parent;
            } else {
                // VisualTreeHelper.GetParent throws for content elements, which is why they take
                // the branch above.
                return VisualTreeHelper.GetParent(child);
            }
        }

        /// <summary>
        /// Pushes the current target values of the given properties back to their binding sources,
        /// for this element and every visual descendant; properties without a binding are skipped.
        /// </summary>
        public static void UpdateBindingSources(DependencyObject obj, params DependencyProperty[] properties) {
            // update cached binding properties for this object
            foreach(var prop in properties) {
                var bindingExp = BindingOperations.GetBindingExpression(obj, prop);
                if(bindingExp != null) {
                    bindingExp.UpdateSource();
                }
            }

            // get number of child objects contained by this object
            int numChildren = VisualTreeHelper.GetChildrenCount(obj);
            // Descends through the visual tree only, so content reachable solely through the
            // logical tree is not visited.
            for(int i = 0; i < numChildren; i++) {
                // get child object
                var child = VisualTreeHelper.GetChild(obj, i);

                // update all children of child object
                UpdateBindingSources(child, properties);
            }

        }

        /// <summary>
        /// Hit-tests at a point relative to the reference element and returns the hit element or
        /// its nearest ancestor of type T; null when nothing is hit.
        /// </summary>
        public static T TryFindFromPoint<T>(UIElement reference, Point point) where T: DependencyObject {
            var element = reference.InputHitTest(point) as DependencyObject;
            if(element == null) return null;
            if(element is T) return (T)element;
            return TryFindParent<T>(element);
        }
    }
}
