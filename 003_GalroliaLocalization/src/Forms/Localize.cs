/*
 * Translates a Windows Forms control tree through I18N by reflection. Element is the entry point.
 * ChangeText looks up the Text, ToolTipText, Header and HeaderText properties by name on the
 * object's runtime type, passes each value through I18N._ and writes it back. It then walks the
 * Controls, Items, DropDownItems, Groups, Columns and TabPages lists and recurses into each entry.
 * No state is kept between calls, so a second run passes the already translated text through
 * I18N._ again.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;


namespace Galrolia.Localization.Forms
{
    public static class Localize
    {
        /// <summary>
        /// Does nothing until I18N.Initialize has received data, so the designer text stays as it
        /// is.
        /// </summary>
        public static void Element(object obj)
        {
            if (I18N.IsInitialized())
            {
                ChangeText(obj);
            }
        }


        private static void ChangeText(object obj)
        {
            if (obj != null)
            {
                if (obj is string)
                {
                    obj = I18N.@_((string)obj);
                }
                else
                {
                    // A type that lacks one of these names is skipped for that name, so one call
                    // serves forms, menu items, column headers and tab pages alike.
                    SetProperty("Text", obj);
                    SetProperty("ToolTipText", obj);
                    SetProperty("Header", obj);
                    SetProperty("HeaderText", obj);
                    
                    // The object's own text is translated before its children, and the recursion
                    // goes as deep as the control tree is nested.
                    GoOverCollection("Controls", obj);
                    GoOverCollection("Items", obj);
                    GoOverCollection("DropDownItems", obj);
                    GoOverCollection("Groups", obj);
                    GoOverCollection("Columns", obj);
                    GoOverCollection("TabPages", obj);
                }
            }
        }


        /// <summary>
        /// The current value is cast to string, so the named property must hold a string or null;
        /// I18N._ returns null and empty values unchanged.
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
                    property.SetValue(obj, I18N.@_((string)property.GetValue(obj, null)), null);
                }
            }
        }


        /// <summary>
        /// Only values that implement IList are walked; a property that holds any other collection
        /// type is ignored.
        /// </summary>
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
                                // Plain string items such as ComboBox entries are written back in
                                // place unless the list is bound to a DataSource; anything else is
                                // walked as a nested element.
                                if (childs[i] is String)
                                {
                                    if (!(obj is ListControl && ((ListControl)obj).DataSource != null))
                                    {
                                        childs[i] = I18N.@_((string)childs[i]);
                                    }
                                }
                                else
                                {
                                    // Non-string entries go back into ChangeText, so a menu item's
                                    // DropDownItems or a tab page's Controls are translated at
                                    // every level.
                                    ChangeText(childs[i]);
                                }

                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Type.GetProperty throws AmbiguousMatchException when the type exposes more than one
        /// public property with this name, for example when a derived class hides a base property
        /// with new. In that case the first property that GetProperties returns with an exact name
        /// match is used.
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
    }
}
