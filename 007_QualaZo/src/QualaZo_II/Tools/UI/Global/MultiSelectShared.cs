/*
 * Provides one shared object per contact type for multi-selection state: a binding list of
 * contacts, a search text and the current multi-select object. The constructor is private, and
 * Instance returns a single instance created when the type is initialised. Changes to SearchText
 * or MutliSelectObject raise PropertyChanged so bindings refresh. SharedCollection reads and
 * writes a static list, so every user of the same TContact sees and replaces the same collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using QualaZo.Properties;
using SeldaRix.Data;
using System.Threading;
using System.Windows.Threading;
using log4net;

namespace QualaZo.QualaZo_II.Tools.UI.Global
{
   public class MultiSelectShared<TContact> : INotifyPropertyChanged
   {
      /// <summary>
      /// Instance property over a static field. Assigning it swaps the list for all users of this
      /// TContact, and it raises no PropertyChanged.
      /// </summary>
      public BindingList<TContact> SharedCollection
      {
         get
         {
            return MultiSelectShared<TContact>.sharedCollection;
         }
         set
         {
            MultiSelectShared<TContact>.sharedCollection = value;
         }
      }

      private PropertyChangedEventHandler propertyChanged;


      public string searchText = null;
      /// <summary>
      /// Notifies on every assignment, even when the value is unchanged.
      /// </summary>
      public string SearchText
      {
         get
         {
            return searchText;
         }
         set
         {
            searchText = value;
            if (propertyChanged != null)
            {
               propertyChanged(this, new PropertyChangedEventArgs("SearchText"));
            }
         }
      }


      private object mutliSelectObject = null;
      /// <summary>
      /// Notifies on every assignment, like SearchText.
      /// </summary>
      public object MutliSelectObject
      {
         get
         {
            return mutliSelectObject;
         }
         set
         {
            mutliSelectObject = value;
            if (propertyChanged != null)
            {
               propertyChanged(this, new PropertyChangedEventArgs("MutliSelectObject"));
            }
         }
      }
      #region INotifyPropertyChanged Members

      /// <summary>
      /// Subscribers are added and removed with a lock-free compare-and-swap loop. It retries
      /// whenever another thread replaced the delegate between the read and the exchange.
      /// </summary>
      public event PropertyChangedEventHandler PropertyChanged
      {
         add
         {
            PropertyChangedEventHandler handler = null;
            PropertyChangedEventHandler propertyChanged2 = propertyChanged;
            do
            {
               handler = propertyChanged2;
               PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(handler, value);
               propertyChanged2 = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChanged, value2, handler);
            }
            while (propertyChanged2 != handler);
         }
         remove
         {
            PropertyChangedEventHandler handler = null;
            PropertyChangedEventHandler propertyChanged2 = propertyChanged;
            do
            {
               handler = propertyChanged2;
               PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(handler, value);
               propertyChanged2 = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChanged, value2, handler);
            }
            while (propertyChanged2 != handler);
         }
      }

      #endregion

      /// <summary>
      /// Always returns the same object for a given TContact. Each closed generic type, such as
      /// MultiSelectShared&lt;Contact&gt;, has its own instance and collection.
      /// </summary>
      public static MultiSelectShared<TContact> Instance()
      {
         return instance;
      }

      private MultiSelectShared()
      {
      }

      /// <summary>
      /// Static per closed generic type and created empty when the type initialises, so
      /// SharedCollection is non-null until a caller assigns null.
      /// </summary>
      private static BindingList<TContact> sharedCollection = new BindingList<TContact>();

      private static readonly MultiSelectShared<TContact> instance = new MultiSelectShared<TContact>();
   }
}
