/*
 * Visual-tree helpers: a depth-first walk over descendants of a given type, a search for the
 * nearest ancestor of a type, and a routine that uses both to bind the Fill of every Shape beneath
 * an element to the Foreground of its nearest ContentPresenter ancestor.
 */
namespace Evsanix.BarcodePicker
{
    #region Usings
    using Windows.UI.Xaml;
    using System.Collections.Generic;
    using Windows.UI.Xaml.Media;
    using Windows.UI.Xaml.Data;
    using Windows.UI.Xaml.Shapes;
    using Windows.UI.Xaml.Controls;
    #endregion

    internal static class VisualTreeExt
    {
        #region Static Methods

        /// <summary>
        /// Lazy pre-order walk that reads the tree only as it is enumerated: each match is yielded
        /// before its own descendants, recursion continues below children that do not match, and
        /// the start object itself is never yielded.
        /// </summary>
        public static IEnumerable<T> visualChildren<T>(this DependencyObject depObj) where T: DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in visualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Starts at the parent, so obj itself is never returned; returns null once the top of the
        /// tree is passed without a match.
        /// </summary>
        public static T ancestor<T>(this DependencyObject obj) where T: DependencyObject
        {
            do
            {
                obj = VisualTreeHelper.GetParent(obj);
                T t = obj as T;
                if (t != null)
                {
                    return t;
                }
            } while (obj != null);
            return null;
        }

        /// <summary>
        /// Returns false when there is no ContentPresenter ancestor or no Shape below obj; the
        /// bindings are one-way, so Fill follows later Foreground changes.
        /// </summary>
        public static bool colorShapesInButton(this DependencyObject obj)
        {
            ContentPresenter button = obj.ancestor<ContentPresenter>();
            if (button == null)
            {
                return false;
            }

            bool colored = false;
            var shapes = obj.visualChildren<Shape>();
            foreach (var shape in shapes)
            {
                Binding binding = new Binding();
                binding.Source = button;
                binding.Path = new PropertyPath("Foreground");
                binding.Mode = BindingMode.OneWay;
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                BindingOperations.SetBinding(shape, Shape.FillProperty, binding);
                colored = true;
            }

            return colored;
        }
        #endregion
    }
}
