// Stand-in for BestHTTP, the game's HTTP library: real HTTP through .NET's HttpClient. A request runs
// off the main thread; its state change, progress and callback happen on the main thread, from the
// engine's frame loop, never inside Send(). The request is an IEnumerator that keeps going until it ends.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);

    public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

    public class HTTPResponse
    {
        public byte[] Data { get; internal set; }
        public string DataAsText { get { return Encoding.UTF8.GetString(Data); } }
        public bool IsSuccess { get; internal set; }
        public int StatusCode { get; internal set; }
        public string Message { get; internal set; }
    }

    public static class HTTPManager
    {
        /// <summary>
        /// Nothing in this stub reads this value: every request goes at once through the one shared
        /// HttpClient, unlike BestHTTP, where it caps the connections kept open to each server.
        /// </summary>
        public static byte MaxConnectionPerServer = 4;
        internal static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(20) });
        static readonly List<HTTPRequest> running = new List<HTTPRequest>();

        static HTTPManager()
        {
            EngineLoop.beforeFrame += () =>
            {
                foreach (HTTPRequest r in running.ToArray())
                    if (r.Update()) running.Remove(r);
            };
        }

        internal static void Add(HTTPRequest request) { running.Add(request); }
    }

    public class HTTPRequest : IEnumerator
    {
        readonly Uri uri;
        readonly bool keepAlive;
        readonly OnRequestFinishedDelegate callback;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        Task<HTTPResponse> task;
        long downloaded, length = -1, reported;

        public HTTPRequest(Uri uri) : this(uri, true, null) { }
        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, true, callback) { }

        public HTTPRequest(Uri uri, bool isKeepAlive, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            keepAlive = isKeepAlive;
            this.callback = callback;
        }

        public Uri Uri { get { return uri; } }
        public bool DisableCache { get; set; }
        public object Tag { get; set; }
        public OnDownloadProgressDelegate OnProgress { get; set; }
        public HTTPRequestStates State { get; private set; }
        public HTTPResponse Response { get; private set; }
        public Exception Exception { get; private set; }

        public HTTPRequest Send()
        {
            HTTPManager.Add(this);
            task = Task.Run(Fetch);
            return this;
        }

        public void Abort()
        {
            if (task != null && State < HTTPRequestStates.Finished) cancel.Cancel();
        }

        async Task<HTTPResponse> Fetch()
        {
            HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Get, uri);
            message.Headers.ConnectionClose = !keepAlive;
            // BestHTTP's flag keeps its own local cache out of the request; this stub has no such
            // cache and instead sends Cache-Control: no-cache to the server.
            if (DisableCache) message.Headers.CacheControl = new System.Net.Http.Headers.CacheControlHeaderValue { NoCache = true };
            using (HttpResponseMessage resp = await HTTPManager.client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
            {
                length = resp.Content.Headers.ContentLength ?? -1;
                MemoryStream data = new MemoryStream();
                Stream body = await resp.Content.ReadAsStreamAsync(cancel.Token);
                byte[] buffer = new byte[64 * 1024];
                int n;
                while ((n = await body.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0)
                {
                    data.Write(buffer, 0, n);
                    Interlocked.Exchange(ref downloaded, data.Length);
                }
                return new HTTPResponse { Data = data.ToArray(), IsSuccess = resp.IsSuccessStatusCode, StatusCode = (int)resp.StatusCode, Message = resp.ReasonPhrase };
            }
        }

        /// <summary>Called on the main thread each frame; true when the request has ended.</summary>
        internal bool Update()
        {
            if (State == HTTPRequestStates.Initial) State = HTTPRequestStates.Processing;
            long now = Interlocked.Read(ref downloaded);
            if (OnProgress != null && now != reported)
            {
                reported = now;
                OnProgress(this, now, length);
            }
            if (!task.IsCompleted) return false;
            if (task.IsCompletedSuccessfully)
            {
                Response = task.Result;
                State = HTTPRequestStates.Finished;
            }
            else
            {
                Exception = task.Exception != null ? task.Exception.InnerException : null;
                if (cancel.IsCancellationRequested) State = HTTPRequestStates.Aborted;
                else if (Exception is TaskCanceledException) State = HTTPRequestStates.TimedOut;
                else State = HTTPRequestStates.Error;
            }
            if (callback != null)
            {
                try { callback(this, Response); }
                catch (Exception e) { Debug.LogError(e.ToString()); }
            }
            return true;
        }

        public object Current { get { return null; } }
        public bool MoveNext() { return State < HTTPRequestStates.Finished; }
        public void Reset() { throw new NotSupportedException(); }
    }
}
