/*
 * Translates a WPF element tree through I18N and provides two attached properties. Element walks
 * an object by reflection. ChangeText translates string values of Text (except on a TextBox),
 * Title, Content, Header, Special and Child, then descends into properties named Special, Child,
 * View, Header, Columns, Content, Children and Items. It recurses into each list entry, or into
 * the single value when the property does not hold a list. Setting IsNotTranslated on a UIElement
 * makes the walk skip that element and everything below it. The Translate attached property names
 * one property of an element to translate once a value is assigned.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.Windows;
using System.ComponentModel;
using System.Windows.Data;

namespace Galrolia.Localization.Wpf
{
    public static class Localize
    {
        /// <summary>
        /// Defaults to false. Its change callback does nothing, so setting the value only affects
        /// walks that start afterwards.
        /// </summary>
        public static readonly DependencyProperty IsNotTranslatedProperty =
            DependencyProperty.RegisterAttached("IsNotTranslated", typeof(System.Boolean), typeof(Localize), new PropertyMetadata(false, DoOnIsNotTranslatedChange));
        /// <summary>
        /// Holds a property name, not text. For example, Translate set to "ToolTip" translates the
        /// element's ToolTip when that property holds a string.
        /// </summary>
        public static readonly DependencyProperty TranslateProperty =
            DependencyProperty.RegisterAttached("Translate", typeof(string), typeof(Localize), new PropertyMetadata(null, DoOnTranslateChange));


        public static void Element(object obj)
        {
            if (I18N.IsInitialized())
            {
                ChangeText(obj);
            }
        }


        /// <summary>
        /// The Get and Set pairs follow the WPF naming convention for attached properties, which
        /// lets XAML set these values.
        /// </summary>
        public static bool GetIsNotTranslated(UIElement feItem)
        {
            return (bool)feItem.GetValue(IsNotTranslatedProperty);
        }


        public static void SetIsNotTranslated(UIElement feItem, bool value)
        {
            feItem.SetValue(IsNotTranslatedProperty, value);
        }


        private static void DoOnIsNotTranslatedChange(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }


        public static string GetTranslate(FrameworkElement feItem)
        {
            return (string)feItem.GetValue(TranslateProperty);
        }


        public static void SetTranslate(FrameworkElement feItem, string value)
        {
            feItem.SetValue(TranslateProperty, value);
        }


        /// <summary>
        /// Null and empty names are ignored. This path does not check IsInitialized, but I18N._
        /// returns text unchanged when no catalogue is loaded.
        /// </summary>
        private static void DoOnTranslateChange(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null && !e.NewValue.Equals(string.Empty) && sender != null)
            {
                // For a UIElement, the work is queued at Background priority, so the target
                // property is read only after the dispatcher has run its pending higher-priority
                // work, not at the moment the attached value is assigned.
                if (sender is UIElement)
                    (sender as UIElement).Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (System.Windows.Threading.DispatcherOperationCallback)delegate (object o)
                {
                    SetProperty(e.NewValue.ToString(), sender);
                    return null;
                }, null);
                else
                {
                    SetProperty(e.NewValue.ToString(), sender);
                }

            }
        }


        private static void ChangeText(object obj)
        {
            if (obj != null)
            {
                bool isTranslated = true;
                // The opt-out flag is read only from UIElements; other objects are always walked.
                if (obj is UIElement && GetIsNotTranslated((UIElement)obj))
                    isTranslated = false;

                if (isTranslated)
                {
                    if (obj is string)
                    {
                        obj = I18N.@_((string)obj);
                    }
                    else
                    {
                        // The Text of a TextBox is left untouched, so its content is never used as
                        // a lookup key.
                        if (!(obj is System.Windows.Controls.TextBox))
                        {
                            SetProperty("Text", obj);
                        }
                        SetProperty("Title", obj);
                        SetProperty("Content", obj);
                        SetProperty("Header", obj);
                        SetProperty("Special", obj);
                        SetProperty("Child", obj);

                        // Header, Content and Child often hold a single element rather than a
                        // list, so GoOverCollection passes such values on to ChangeText to be
                        // walked.
                        GoOverCollection("Special", obj);
                        GoOverCollection("Child", obj);
                        GoOverCollection("View", obj);
                        GoOverCollection("Header", obj);
                        GoOverCollection("Columns", obj);
                        GoOverCollection("Content", obj);
                        GoOverCollection("Children", obj);
                        GoOverCollection("Items", obj);
                    }
                }
            }
        }


        private static void GoOverCollection(string sProperty, object obj)
        {
            Type objType = obj.GetType();
            if (objType != null)
            {
                PropertyInfo property = GetProperty(sProperty, objType);

                if (property != null)
                {
                    object myCollection = property.GetValue(obj, null);
                    if (myCollection != null)
                    {
                        if (myCollection is IList)
                        {
                            IList childs = myCollection as IList;

                            for (int i = 0; i < childs.Count; i++)
                            {
                                // Strings in a read-only list cannot be written back, so they take
                                // the ChangeText branch instead.
                                if (childs[i] is String && !childs.IsReadOnly)
                                {
                                    childs[i] = I18N.@_((string)childs[i]);
                                }
                                else
                                {
                                    ChangeText(childs[i]);
                                }
                            }
                        }
                        else
                        {
                            ChangeText(myCollection);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Falls back to the first exact name match from GetProperties when a hidden or overloaded
        /// property makes Type.GetProperty throw AmbiguousMatchException.
        /// </summary>
        private static PropertyInfo GetProperty(String sProperty, Type typOfObj)
        {
            PropertyInfo property = null;
            try
            {
                property = typOfObj.GetProperty(sProperty);
            }
            catch (AmbiguousMatchException)
            {
                PropertyInfo[] temp = typOfObj.GetProperties();
                foreach (PropertyInfo prop in temp)
                {
                    if (prop.Name.Equals(sProperty))
                    {
                        property = prop;
                        break;
                    }
                }
            }
            return property;
        }


        /// <summary>
        /// Writes a translation only when the property can be read and written, its current value's
        /// runtime type is exactly string and it is not empty. For example, a Content that holds a
        /// Button is left alone.
        /// </summary>
        private static void SetProperty(string sProperty, object obj)
        {
            Type objType = obj.GetType();
            PropertyInfo property = null;

            if (objType != null)
            {
                property = objType.GetProperty(sProperty);
                if (property != null)
                {
                    DependencyObject depObj = obj as DependencyObject;
                    // FromName returns null when the type has no dependency property with this
                    // name, and the binding check is then skipped.
                    DependencyPropertyDescriptor descriptor = depObj != null ? DependencyPropertyDescriptor.FromName(sProperty, objType, objType) : null;
                    // A data-bound dependency property is not written, because setting a local
                    // value would replace its binding.
                    if (property.CanRead && property.CanWrite && (descriptor == null || !BindingOperations.IsDataBound(depObj, descriptor.DependencyProperty)))
                    {
                        Object propertyValue = property.GetValue(obj, null);
                        if (propertyValue != null)
                        {
                            if (propertyValue.GetType() == typeof(System.String) && propertyValue.ToString() != string.Empty)
                            {
                                property.SetValue(obj, I18N.@_((string)propertyValue), null);
                            }
                        }
                    }
                }
            }
        }
    }
}
