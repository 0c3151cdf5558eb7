// Stand-in for the Unity engine: WWW (a real HTTP GET, done in the background) and the system
// clipboard of GUIUtility.
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine;

public class WWW : IDisposable
{
    static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
    volatile bool done;
    string err;
    byte[] data = new byte[0];
    Texture2D tex;

    // Requests not answered yet; frames take real time while there are any.
    internal static int inFlight;

    public WWW(string url)
    {
        this.url = url;
        Interlocked.Increment(ref inFlight);
        Task.Run(async () =>
        {
            try
            {
                using var r = await http.GetAsync(url);
                data = await r.Content.ReadAsByteArrayAsync();
                if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e) { err = e.Message; }
            done = true;
            Interlocked.Decrement(ref inFlight);
        });
    }

    public string url { get; }
    public bool isDone => done;
    // Null on success.
    public string error => done ? err : null;
    public byte[] bytes => done ? data : new byte[0];
    public string text => Encoding.UTF8.GetString(bytes);
    public Texture2D texture => done ? tex ??= Texture2D.FromBytes(data) : new Texture2D(1, 1);

    // Frees the downloaded bytes; a texture already taken stays with its holder.
    public void Dispose() { data = new byte[0]; tex = null; }

    public static string EscapeURL(string s) => HttpUtility.UrlEncode(s, Encoding.UTF8);
}

public static class GUIUtility
{
    public static string systemCopyBuffer { get; set; } = "";
}
