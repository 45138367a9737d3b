/*
 * Wraps a T with a has-value flag, so an unset value differs from one set to default(T); XML
 * serialization writes the value as element text and skips the flag.
 */
using System.Xml.Serialization;

namespace QualaZo.QualaZo_II.General
{
	public class NullableField<T>
	{
		public NullableField(T value)
		{
			_value = value;
			_hasValue = true;
		}

		public NullableField()
		{
			_hasValue = false;
		}

		[XmlText]
		public T Value
		{
			get
			{
				// Reading an unset field throws, and the explicit cast to T inherits this.
				if (!HasValue)
					throw new System.InvalidOperationException();
				return _value;
			}
			set
			{
				_value = value;
				_hasValue = true;
			}
		}

		[XmlIgnore]
		public bool HasValue
		{
			get
			{
				return _hasValue;
			}
		}

		public T GetValueOrDefault()
		{
			return _value;
		}

		public T GetValueOrDefault(T i_defaultValue)
		{
			return HasValue ? _value : i_defaultValue;
		}

		public static explicit operator T(NullableField<T> i_value)
		{
			return i_value.Value;
		}

		public static implicit operator NullableField<T>(T i_value)
		{
			return new NullableField<T>(i_value);
		}

		public override bool Equals(object i_other)
		{
			// An unset field equals only null; a set field matches another set field or a raw T by
			// value, so a field holding 5 equals 5.
			if (!HasValue)
				return (i_other == null);
			if (i_other == null)
				return false;
			NullableField<T> otherField = i_other as NullableField<T>;
			if (otherField != null)
				return otherField.HasValue && _value.Equals(otherField._value);
			return _value.Equals(i_other);
		}

		public override int GetHashCode()
		{
			if (!HasValue)
				return 0;
			return _value.GetHashCode();
		}

		public override string ToString()
		{
			if (!HasValue)
				return "";
			return _value.ToString();
		}

		private bool _hasValue;
		private T _value;
	}
}
