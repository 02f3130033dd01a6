/*
 * Runs reachability checks on a coroutine runner and hands their boolean results back through a
 * delegate pipe. The constructor starts a clock coroutine that calls the pipe's Execute once per
 * frame. Each check coroutine waits for its enquiry task, then pushes the callback and result into
 * that pipe, so callbacks are delivered from the clock rather than from the check itself. All
 * enquiries share one HttpClient, which CloseLink disposes.
 */
using System.Collections;
using System.Net.Http;
using System.Net.NetworkInformation;
using Networking.Api.Enquiries;
using UnityEngine;
using APIEnquiries = Networking.Api.Enquiries;

namespace Networking.Api
{
    public class NetworkChecker
    {
        private Interfaces.ICoroutineRunner _coroutinesRunner;
        private Misc.DelegatesPipe _executionPipe;
        private HttpClient _httpClient;
        private Coroutine _clockCoroutine;

        public NetworkChecker(Interfaces.ICoroutineRunner coroutineRunner)
        {
            _coroutinesRunner = coroutineRunner;
            _executionPipe = new Misc.DelegatesPipe();
            _httpClient = new HttpClient();
            _clockCoroutine = _coroutinesRunner.StartCoroutine(ClockCoroutine());
        }

        /// <summary>
        /// Disposes the shared client and stops the clock, so anything pushed to the pipe
        /// afterwards is no longer executed by this class.
        /// </summary>
        public void CloseLink()
        {
            _httpClient?.Dispose();
            _coroutinesRunner.StopCoroutine(_clockCoroutine);
        }

        private IEnumerator ClockCoroutine()
        {
            while (true)
            {
                _executionPipe.Execute();
                yield return null;
            }
        }

        public void CheckWwwReachabilityAsync(System.Action<bool> resultCallback)
        {
            _coroutinesRunner.StartCoroutine(CheckWwwReachabilityCoroutine(resultCallback));
        }

        public void CheckApiReachabilityAsync(System.Action<bool> resultCallback, string apiConnString)
        {
            _coroutinesRunner.StartCoroutine(CheckApiReachabilityCoroutine(resultCallback, apiConnString));
        }

        private IEnumerator CheckWwwReachabilityCoroutine(System.Action<bool> resultCallback)
        {
            TestEthernetEnquiry enquiry = new TestEthernetEnquiry(_httpClient);
            var result = enquiry.CheckWwwReachability();

            // Polls the task once per frame; the coroutine resumes on the first frame IsCompleted
            // is true.
            yield return new WaitUntil(() => result.IsCompleted);
            _executionPipe.Push(resultCallback, result.Result);
        }

        private IEnumerator CheckApiReachabilityCoroutine(System.Action<bool> resultCallback, string apiConnString)
        {
            TestApiEnquiry enquiry = new TestApiEnquiry(_httpClient);
            var result = enquiry.CheckApiReachability(apiConnString);

            yield return new WaitUntil(() => result.IsCompleted);
            _executionPipe.Push(resultCallback, result.Result);
        }
    }
}
