using System;

namespace Networking.Api
{
    /// <summary>
    /// Структура, позволяющая обрабатывать результат выполнения операции как в
    /// исключениях, так и в кодах возврата
    /// </summary>
    /// <typeparam name="TValue">Тип обрабатываемого результата</typeparam>
    public readonly struct Result<TValue, TError>
    {
        /// <summary>
        /// Defaults to false, so default(Result) reads as a success holding default(TValue).
        /// </summary>
        public bool IsError { get; }

        public bool IsSuccess => !IsError;

        private readonly TValue _value;
        private readonly TError _error;

        private Result(TValue value)
        {
            IsError = false;
            _value = value;
            _error = default;
        }

        private Result(TError error)
        {
            IsError = true;
            _value = default;
            _error = error;
        }

        /// <summary>
        /// These implicit conversions let methods return a bare value or error; they are ambiguous
        /// when TValue and TError are the same type.
        /// </summary>
        public static implicit operator Result<TValue, TError>(TValue value) => new(value);

        public static implicit operator Result<TValue, TError>(TError error) => new(error);
        
        /// <summary>
        /// Позволяет уменьшить размерность результата до TValue.
        /// </summary>
        public TValue Reduce(Func<TError, TValue> handler)
        {
            // On error the handler turns the error into a substitute value, so the caller always
            // receives a TValue.
            return IsSuccess ? _value : handler(_error);
        }

        /// <summary>
        /// Позволяет подставить TResult вместо TValue или TError
        /// </summary>
        public TResult Match<TResult>(Func<TValue, TResult> success, Func<TError, TResult> failure)
        {
            return IsSuccess ? success(_value) : failure(_error);
        }

        /// <summary>
        /// Позволяет сопоставить в результат один из вариантов: TValue или TError
        /// </summary>
        public void Match(Action<TValue> success, Action<TError> failure)
        {
            if (IsSuccess) success(_value);
            else failure(_error);
        }

        /// <summary>
        /// Позволяет сопоставить TValue, в случае успешного результата
        /// </summary>
        public void MatchResult(Action<TValue> success)
        {
            // Does nothing on error, so failures passed here are dropped silently.
            if (IsSuccess) success(_value);
        }
        
        /// <summary>
        /// Позволяет сопоставить TError, в случае ошибочного результата
        /// </summary>
        public void MatchError(Action<TError> failure)
        {
            if (IsError) failure(_error);
        }

        /// <summary>
        /// Метод, предназначенный для быстрого доступа к TValue, без обеспечения проверки корректности
        /// </summary>
        /// <param name="exceptionMessage">Сообщение об исключении, в случае ошибки</param>
        /// <exception cref="InvalidOperationException"></exception>
        public TValue Unwrap(string exceptionMessage = "Unwrap был вызван у невалидного Result объекта")
        {
            // Throws only when the value is missing; a success that holds null returns null.
            if (!IsSuccess)
                throw new InvalidOperationException(exceptionMessage);

            return _value;
        }

        /// <summary>
        /// Метод, предназначенный для быстрого доступа к TError, без обеспечения проверки корректности
        /// </summary>
        /// <param name="exceptionMessage">Сообщение об исключении, в случае ошибки</param>
        /// <exception cref="InvalidOperationException"></exception>
        public TError UnwrapError(string exceptionMessage = "UnwrapError был вызван у валидного Result объекта")
        {
            if (!IsError) throw new InvalidOperationException(exceptionMessage);

            return _error;
        }
    }
}
