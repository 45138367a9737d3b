using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Text;
using System.Globalization;


namespace PrivaTia.WPF.Itenso.Windows.Controls.ListViewLayout
{
  /// <summary>
  /// An image grid view column supporting different value types
  /// </summary>
  public abstract class ImageGridViewColumn : GridViewColumn, IValueConverter
  {

    /// <summary>
    /// Constructor
    /// </summary>
    protected ImageGridViewColumn()
      : this( Stretch.None )
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="imageStretch">the image stretch to use</param>
    protected ImageGridViewColumn( Stretch imageStretch )
    {

      // Every cell is an Image built from this factory. The column itself is the converter, so
      // each row item passes through GetImageSource.
      FrameworkElementFactory imageFactory = new FrameworkElementFactory( typeof( Image ) );
      // A Binding with no Path binds to the whole row item.
      Binding imageBinding = new Binding();
      imageBinding.Converter = this;
      imageBinding.Mode = BindingMode.OneWay;
      imageFactory.SetBinding( Image.SourceProperty, imageBinding );

      Binding imageStretchBinding = new Binding();
      // Bound to a constant source, so the stretch is fixed for the column's lifetime.
      imageStretchBinding.Source = imageStretch;
      imageFactory.SetBinding( Image.StretchProperty, imageStretchBinding );

      DataTemplate dataTemplate = new DataTemplate();
      dataTemplate.VisualTree = imageFactory;

      CellTemplate = dataTemplate;
    }

    /// <summary>
    /// Retrieves the image source for the given value
    /// </summary>
    /// <param name="value">value to retrieve the image source for</param>
    /// <returns>image source</returns>
    protected abstract ImageSource GetImageSource( Object value );

    #region IValueConverter Members

    /// <summary>
    /// Called once per cell. A null result leaves that cell's image empty.
    /// </summary>
    object IValueConverter.Convert( object value, Type targetType, object parameter, CultureInfo culture )
    {
      return GetImageSource( value );
    }

    object IValueConverter.ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
    {
      // The image binding is OneWay, so this is not reached through it.
      throw new NotSupportedException();
    }

    #endregion
  }
}
