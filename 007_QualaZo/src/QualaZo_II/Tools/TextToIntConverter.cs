using System.Windows.Data;
using System.Windows;
using System;
namespace QualaZo.QualaZo_II.Tools {
  /// <summary>
  /// Czytelniejsza konwersja na element Text w XAML - sprawdza czy przekazany obiekt jest zgodny 
  /// z odnośnikiem w przekazanym parametrze, jeżeli tak to cały tekst w ContentControlu przyjmuje DesireSize,
  /// wpp. posiada DefaultSize.
  /// </summary>
  public class TextToIntConverter : IValueConverter {

    private Decimal _DefaultSize;
    private Decimal _DesireSize;

    public Decimal DefaultSize {
      get { return _DefaultSize; }
      set { _DefaultSize = value; }
    }

    public Decimal DesireSize {
      get { return _DesireSize; }
      set { _DesireSize = value; }
    }

    public object Convert(object value,
        Type targetType,
        object parameter,
        System.Globalization.CultureInfo culture) {
      // Falls back to DefaultSize when either value or parameter is null, so an unbound value
      // never gets DesireSize.
      Decimal retDecimal = DefaultSize;
      if (value != null && parameter != null) {
        // Uses Equals, so a boxed int 3 does not match a string "3" parameter given in XAML; both
        // must be of the same type.
        if (value.Equals(parameter)) {
          retDecimal = DesireSize;
        }
      }
      return retDecimal;
    }

    public object ConvertBack(object value,
                              Type targetType,
                              object parameter,
                              System.Globalization.CultureInfo culture) {
      // One-way converter; two-way bindings through it throw.
      throw new NotSupportedException();
    }
  }
}
