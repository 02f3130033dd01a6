/*
 * Keeps one multicast delegate per response type and calls it when a response of that type is
 * raised. Add and Remove combine delegates into the chain or strip them from it, and Invoke runs
 * the chain with any exception caught and logged.
 */
using System;
using System.Collections.Generic;
using Classes;
using static Types;
using UnityEngine;
using Networking.Responses;

namespace Networking
{
    public class SubscriptionsHandler
    {
        readonly Dictionary<Type, Delegate> _subscriptions = new Dictionary<Type, Delegate>();

        public void Add<T>(Action<T> method) where T : IResponse
        {
            AssertsManager.AssertByNull(method);
            var type = typeof(T);

            // Adding the same method twice puts it in the chain twice, so it runs twice per
            // response until it is removed twice.
            if (_subscriptions.TryGetValue(type, out Delegate del))
            {
                _subscriptions[type] = Delegate.Combine(del, method);
            }
            else
            {
                _subscriptions[type] = method;
            }
        }
        
        public void Remove<T>(Action<T> method) where T : IResponse
        {
            var type = typeof(T);

            // Removing the last callback stores null under the type, and Invoke's null check then
            // skips it. Removing a callback that was never added leaves the chain unchanged.
            if (_subscriptions.TryGetValue(type, out Delegate del))
            {
                _subscriptions[type] = Delegate.Remove(del, method);
            }
        }
        
        public void Invoke<T>(T response) where T : IResponse
        {
            var type = typeof(T);

            if (!_subscriptions.TryGetValue(type, out Delegate del))
            {
                return;
            }

            // An exception from one callback is logged here, and the callbacks after it in the
            // chain are not run for that response.
            try
            {
                ((Action<T>)del)?.Invoke(response);
            }
            catch (Exception e)
            {
                Debug.LogError($"Ошибка при вызове callback-функции для типа {type.Name}\n{e.Message}\n{e.StackTrace}");
            }
        }
    }
}
