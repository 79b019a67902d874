// Stand-in for the engine's WWW: a real HTTP GET. The environment variable GAME_WWW_HOSTS maps
// host names in an address to addresses on this machine, as "name=host:port[,name=host:port]".
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Starts the GET at construction through one shared client with a ten-second timeout, after
    /// MapHost swaps host and port; isDone, error, bytes and text all read that one task, and bytes
    /// gives an empty array until it succeeds.
    /// </summary>
    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<byte[]> request;

        public string url { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            request = client.GetByteArrayAsync(MapHost(url));
        }

        static string MapHost(string url)
        {
            UriBuilder uri = new UriBuilder(url);
            string hosts = Environment.GetEnvironmentVariable("GAME_WWW_HOSTS") ?? string.Empty;
            foreach (string entry in hosts.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = entry.Split('=');
                if (pair.Length == 2 && pair[0].Trim() == uri.Host)
                {
                    string[] target = pair[1].Trim().Split(':');
                    uri.Host = target[0];
                    if (target.Length > 1)
                    {
                        uri.Port = int.Parse(target[1]);
                    }
                }
            }
            return uri.Uri.ToString();
        }

        // The frame loop waits here for the answer, so a coroutine resumes on the frame after it.
        internal void Wait()
        {
            try
            {
                request.Wait();
            }
            catch (AggregateException)
            {
            }
        }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        public string error
        {
            get
            {
                if (!request.IsCompleted)
                {
                    return null;
                }
                return request.IsFaulted ? request.Exception.GetBaseException().Message : request.IsCanceled ? "timed out" : null;
            }
        }

        public byte[] bytes
        {
            get { return isDone && error == null ? request.Result : new byte[0]; }
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes); }
        }
    }
}
