/*
 * Provides helpers for finding elements in a WPF visual tree, plus a mapping of a raw integer
 * reading onto the range -1 to 1 around a calibrated zero point. FindVisualChildren walks all
 * descendants of a given type, while FindVisualChildByName stops at the first element with a given
 * Name. NumberToRange0To1PlusMinus carries its calibration as three XML attributes.
 */
using System;
using System.Collections.Generic;

using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Xml;

using System.Data;
using System.Windows.Threading;
using EvtaDor.Math;

namespace EvtaDor.Others
{
    public class GUIComponents
    {
        /// <summary>
        /// Lazy depth-first walk in pre-order: each child is yielded before its own descendants,
        /// and a null root yields nothing.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj)
              where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    var child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (var childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search by Name. A match whose type is not T yields null from that level, and
        /// the caller then goes on with its next child.
        /// </summary>
        public static T FindVisualChildByName<T>(DependencyObject parent, string name) where T : DependencyObject
        {
            // An element with no visual children is searched through its logical Content instead.
            // Only Window, UserControl and GroupBox are handled this way; any other leaf returns
            // null.
            if (VisualTreeHelper.GetChildrenCount(parent) == 0)
            {
                if (parent is Window)
                {
                    // Content that is not a DependencyObject (for example plain text) makes content
                    // null and the GetValue call throws.
                    var content = (parent as Window).Content as DependencyObject;
                    if (content.GetValue(Control.NameProperty) as string == name)
                    {
                        return content as T;
                    }
                    else
                    {
                        var d = FindVisualChildByName<T>(content, name);
                        if (d != null)
                        {
                            return d;
                        }
                    }
                    return null;
                }
                else if (parent is UserControl)
                {
                    var content = (parent as UserControl).Content as DependencyObject;
                    if (content.GetValue(Control.NameProperty) as string == name)
                    {
                        return content as T;
                    }
                    else
                    {
                        var d = FindVisualChildByName<T>(content, name);
                        if (d != null)
                        {
                            return d;
                        }
                    }
                    return null;
                }
                else if (parent is GroupBox)
                {
                    var content = (parent as GroupBox).Content as DependencyObject;
                    if (content.GetValue(Control.NameProperty) as string == name)
                    {
                        return content as T;
                    }
                    else
                    {
                        var d = FindVisualChildByName<T>(content, name);
                        if (d != null)
                        {
                            return d;
                        }
                    }
                    return null;
                }
                return null;
            }
            // Pre-order: a child's own name is tested before its subtree, and earlier siblings'
            // subtrees are searched before later siblings.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child.GetValue(Control.NameProperty) as string == name)
                {
                    return child as T;
                }
                else
                {
                    var d = FindVisualChildByName<T>(child, name);
                    if (d != null)
                    {
                        return d;
                    }
                }
            }
            return null;
        }
    }




    /// <summary>
    /// Maps an integer onto -1 to 1. Zero maps to 0, values towards First rise to 1 at First,
    /// values on the other side fall to -1 at Second, and values beyond either end are clamped.
    /// </summary>
    public class NumberToRange0To1PlusMinus
    {
        private int zero;
        private int first, second;  // never is '0' !!!

        /// <summary>
        /// hodnota '0'
        /// </summary>
        [XmlAttribute("Zezo")]
        public int Zero
        {
            get { return zero; }
            set { zero = value; }
        }

        /// <summary>
        /// nenulova znamenkova hodnota
        /// </summary>
        [XmlAttribute("First")]
        public int First
        {
            get { return first; }
            set { first = value; }
        }

        /// <summary>
        /// nenulova znamenkova hodnota
        /// </summary>
        [XmlAttribute("Second")]
        public int Second
        {
            get { return second; }
            set { second = value; }
        }

        /// <summary>
        /// With Zero 100, First 200 and Second 50: 150 gives 50 / 100 = 0.5; 75 gives -25 / -50 =
        /// 0.5, returned as -0.5; 0 lies past Second and gives -1. An input equal to Zero has sign
        /// 0, takes the Second branch and returns 0.
        /// </summary>
        public float GetValue(int valueIn)
        {
            float x = (valueIn - zero);
            float y1 = first - zero;
            float y2 = second - zero;

            if (System.Math.Sign(x) == System.Math.Sign(y1)) // x je ve smeru y1 !!!
            {
                if (System.Math.Abs(x) < System.Math.Abs(y1))
                {
                    float result = x / y1;
                    if (result > 1) result = 1;
                    return result;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if (System.Math.Abs(x) < System.Math.Abs(y2))
                {
                    float result = x / y2;
                    if (result > 1) result = 1;
                    return -result;
                }
                else
                {
                    return -1;
                }
            }
        }
    }

}
