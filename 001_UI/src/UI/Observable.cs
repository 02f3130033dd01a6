using System;

namespace UI
{
	/// <summary>
	/// Value holder that raises ValueChanged(current, previous) only when the assigned value
	/// differs.
	/// </summary>
	public class Observable<T>
	{
		private T _value;

		public Observable()
		{
		}

		// Sets the field directly, so creating the holder raises no event.
		public Observable(T value)
		{
			_value = value;
		}
		
		public T Value
		{
			get => _value;
			set
			{
				// Assigning null over null does nothing, so no event is raised.
				if (_value == null && value == null)
				{
					return;
				}
				
				// Equal values are skipped. Assigning null over a value falls through and raises
				// the event with current null.
				if (_value != null && _value.Equals(value))
				{
					return;
				}
				
				T previous = _value;
				_value = value;
				ValueChanged?.Invoke(_value, previous);
			}
		}

		public event OnValueChanged ValueChanged;

		public delegate void OnValueChanged(T current, T previous);
		
		// смысл этого блока в том, что можно будет не писать Observable.Value, а писать просто Observable
		public static implicit operator T(Observable<T> observable)
		{
			return observable._value;
		}

		// более удобное создание экземпляра класса - можно не писать new ..., а сразу задавать значение, при этом
		// срабатывает этот метод, который создаёт объект класса и присваивает типу его значение:
		// var test = new Observable<int> { Value = 5 };
		// эквивалентно
		// Observable<int> test = 5;
		public static implicit operator Observable<T>(T value)
		{
			// Sets the field directly, so creating the holder raises no event.
			return new Observable<T>() { _value = value };
		}

		public override string ToString()
		{
			// Throws when the value is null.
			return _value.ToString();
		}
	}
}
