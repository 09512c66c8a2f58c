// Stand-in for the BestHTTP plug-in's HTTPRequest, carried over HttpClient. The callback runs on
// the engine's frame loop (see HTTPManager), with State telling how the request ended.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    /// <summary>
    /// This stub has only GET and POST, while the plug-in's HTTPMethods also has Head, Put, Delete,
    /// Patch and other verbs.
    /// </summary>
    public enum HTTPMethods
    {
        Get,
        Post
    }

    public enum HTTPRequestStates
    {
        Initial,
        Processing,
        Finished,
        Error,
        /// <summary>
        /// No code in this stub sets Aborted, since it has no Abort method, while in the plug-in a
        /// request ended with Abort() finishes in this state.
        /// </summary>
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }

    public class HTTPRequest
    {
        private readonly OnRequestFinishedDelegate callback;
        internal readonly Dictionary<string, string> Headers = new Dictionary<string, string>();

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
            : this(uri, HTTPMethods.Get, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            this.callback = callback;
            Timeout = TimeSpan.FromSeconds(60);
        }

        public Uri Uri { get; private set; }

        public HTTPMethods MethodType { get; private set; }

        /// <summary>The body sent with a POST.</summary>
        public byte[] RawData { get; set; }

        /// <summary>The longest the whole request may take.</summary>
        public TimeSpan Timeout { get; set; }

        public HTTPRequestStates State { get; private set; }

        /// <summary>What went wrong when State is Error.</summary>
        public Exception Exception { get; private set; }

        public void SetHeader(string name, string value)
        {
            Headers[name] = value;
        }

        public HTTPRequest Send()
        {
            HTTPManager.EnsureDispatcher();
            State = HTTPRequestStates.Processing;
            HTTPManager.BeginOperation();
            Task.Run(RunAsync);
            return this;
        }

        private async Task RunAsync()
        {
            HTTPResponse response = null;
            HTTPRequestStates state;
            Exception error = null;
            using (var timeout = new CancellationTokenSource(Timeout))
            {
                try
                {
                    var message = new HttpRequestMessage(MethodType == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, Uri);
                    if (RawData != null)
                    {
                        message.Content = new ByteArrayContent(RawData);
                        message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/json");
                    }
                    foreach (var header in Headers)
                    {
                        message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                    using (var answer = await HTTPManager.Client.SendAsync(message, timeout.Token).ConfigureAwait(false))
                    {
                        var data = await answer.Content.ReadAsByteArrayAsync(timeout.Token).ConfigureAwait(false);
                        response = new HTTPResponse((int)answer.StatusCode, answer.ReasonPhrase, data);
                    }
                    state = HTTPRequestStates.Finished;
                }
                catch (OperationCanceledException)
                {
                    state = HTTPRequestStates.TimedOut;
                }
                catch (HttpRequestException e) when (e.InnerException is TimeoutException)
                {
                    state = HTTPRequestStates.ConnectionTimedOut;
                    error = e;
                }
                catch (Exception e)
                {
                    state = HTTPRequestStates.Error;
                    error = e;
                }
            }
            HTTPManager.EndOperation(() =>
            {
                State = state;
                Exception = error;
                if (callback != null)
                {
                    callback(this, response);
                }
            });
        }
    }
}
