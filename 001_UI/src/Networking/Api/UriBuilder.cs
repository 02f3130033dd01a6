/*
 * Assembles a URL string from a base address, queued path segments and queued query pairs. Build
 * consumes both queues, so a second Build returns only the base address.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Classes;

namespace Networking.Api
{
    public class UriBuilder
    {
        private string _baseAddress;
        private Queue<string> _addressParts;
        private Queue<(string, string)> _queryArgs;

        public UriBuilder(string baseAddress)
        {
            _baseAddress = baseAddress;
            // The base must be non-empty; a trailing slash is ensured so path parts can be
            // appended directly.
            if (_baseAddress[^1] != '/')
                _baseAddress += '/';

            _addressParts = new Queue<string>();
            _queryArgs = new Queue<(string, string)>();
        }

        public UriBuilder AddPathPart(string part)
        {
            _addressParts.Enqueue(part);
            return this;
        }

        public UriBuilder TryAddQuery<T>(string key, T value)
        {
            // default(T) is null only for reference and nullable types, so value types are logged
            // and skipped.
            if (default(T) != null)
            {
                ValravioLogger.LogError(0, "Попытка использовать valueType!");
                return this;
            }           

            if (value == null) return this;
            // Values are URL-escaped when the address is built.
            return AddQueryPair(key, value.ToString());
        }

        public UriBuilder AddQueryPair(string key, string value)
        {
            _queryArgs.Enqueue((key, value));
            return this;
        }

        public string Build()
        {
            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append(_baseAddress);

            while (_addressParts.Count > 0)
            {
                stringBuilder.Append($"{_addressParts.Dequeue()}/");
            }

            // Drops the last slash: base "host" becomes "host/", and parts "api" and "v1" give
            // "host/api/v1/", which ends as "host/api/v1". With no parts, the base's own slash is
            // removed.
            stringBuilder.Remove(stringBuilder.Length - 1, 1);

            if (_queryArgs.Count > 0)
            {
                stringBuilder.Append("?");
                while (_queryArgs.Count > 0)
                {
                    var (key, value) = _queryArgs.Dequeue();
                    stringBuilder.Append($"{key}={Uri.EscapeDataString(value ?? string.Empty)}&");
                }

                // Removes the trailing '&', so pairs (a, 1) and (b, "x y") end as "?a=1&b=x%20y";
                // keys are written unescaped.
                stringBuilder.Remove(stringBuilder.Length - 1, 1);
            }

            return stringBuilder.ToString();
        }
    }
}
