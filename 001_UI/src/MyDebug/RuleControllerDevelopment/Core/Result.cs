/*
 * Success-or-error value: each instance holds either a TValue or a TError, chosen by whichever
 * implicit conversion built it, and IsError tells which side is live. Callers can branch with
 * Match, run one side only with MatchResult or MatchError, or take the value with Unwrap, which
 * throws on an error.
 */
using System;

namespace MyDebug.RuleControllerDevelopment.Core
{
    public readonly struct Result<TValue, TError>
    {
        private readonly TValue _value;
        private readonly TError _error;

        private Result(TValue value)
        {
            IsError = false;
            this._value = value;
            _error = default;
        }

        private Result(TError error)
        {
            IsError = true;
            this._value = default;
            _error = error;
        }

        /// <summary>
        /// A default(Result) comes from neither constructor, so IsError is false and it reads as a
        /// success holding default(TValue).
        /// </summary>
        public bool IsError { get; }
        public bool IsSuccess => !IsError;

        /// <summary>
        /// When TValue and TError are the same type, these two conversions make converting a plain
        /// value ambiguous.
        /// </summary>
        public static implicit operator Result<TValue, TError>(TValue value)
        {
            return new Result<TValue, TError>(value);
        }

        public static implicit operator Result<TValue, TError>(TError error)
        {
            return new Result<TValue, TError>(error);
        }

        public TResult Match<TResult>(
            Func<TValue, TResult> success,
            Func<TError, TResult> failure
        )
        {
            return IsSuccess ? success(_value) : failure(_error);
        }

        public void Match(Action<TValue> success, Action<TError> failure)
        {
            if (IsSuccess)
            {
                success(_value);
            }
            else
            {
                failure(_error);
            }
        }

        public void MatchResult(Action<TValue> success)
        {
            if (IsSuccess)
            {
                success.Invoke(_value);
            }
        }

        public void MatchError(Action<TError> failure)
        {
            if (IsError)
            {
                failure(_error);
            }
        }

        /// <summary>
        /// On an error this throws InvalidOperationException with the given message; the stored
        /// error is not included in it.
        /// </summary>
        public TValue Unwrap(string exceptionMessage = "Unwrap был вызван у невалидного Result объекта")
        {
            if (!IsSuccess)
            {
                throw new InvalidOperationException(exceptionMessage);
            }
            return _value;
        }
    }
}
