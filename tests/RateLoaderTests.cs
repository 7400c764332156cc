/*
 * Fetches the rate config over HTTP through a local proxy and checks what reaches PlayerPrefs.
 * Server acts as HttpClient's default proxy, so each request the loader sends arrives there with
 * its full URL and gets a canned answer. Adding RZ_RateWindowRemoteController starts a single
 * RZ_RateLoader, which is gone once loading ends, and RunWhileLoading frames the engine until
 * then. A good answer is written to PlayerPrefs, with booleans as 0 or 1 and the CrossInt1333
 * array as CrossInt_0 to CrossInt_4. Failed answers are retried and leave PlayerPrefs as they
 * were.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class RateLoaderTests
{
    // An HTTP proxy on 127.0.0.1 (HttpClient.DefaultProxy points at it): answer n is answers[min(n, last)].
    sealed class Server : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
        /// </summary>
        readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// The previous default proxy is kept so Dispose can put it back.
        /// </summary>
        readonly IWebProxy _oldProxy = HttpClient.DefaultProxy;
        public readonly List<string> Requests = new List<string>();

        public Server(params (int status, string body)[] answers)
        {
            _listener.Start();
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port);
            Task.Run(async () =>
            {
                while (true)
                {
                    using TcpClient client = await _listener.AcceptTcpClientAsync();
                    NetworkStream stream = client.GetStream();
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    // Through a proxy the request line carries the absolute URL, which the tests
                    // compare.
                    string requestLine = reader.ReadLine();
                    // Header lines are skipped up to the blank line that ends them; any request
                    // body is left unread.
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    // The answer is chosen by the number of requests so far, clamped to the last:
                    // with two answers, request 0 gets the first and every later request the
                    // second.
                    var (status, body) = answers[Math.Min(Requests.Count, answers.Length - 1)];
                    lock (Requests) Requests.Add(requestLine);
                    byte[] data = Encoding.UTF8.GetBytes(body);
                    // Content-Length and Connection: close let the client read the whole body and
                    // know the connection ends after it.
                    byte[] head = Encoding.ASCII.GetBytes($"HTTP/1.1 {status} X\r\nContent-Length: {data.Length}\r\nConnection: close\r\n\r\n");
                    stream.Write(head);
                    stream.Write(data);
                }
            });
        }

        public void Dispose()
        {
            _listener.Stop();
            HttpClient.DefaultProxy = _oldProxy;
        }
    }

    const string Url = "http://content.example/app/android/kids/new/DynamicContentData.json";

    static void RunWhileLoading()
    {
        // Up to 3000 frames with a 2 ms sleep each, at least six seconds of wall time, for the
        // loader to finish and disappear.
        for (int i = 0; i < 3000 && UnityEngine.Object.FindObjectOfType<RZ_RateLoader>() != null; i++)
        {
            Engine.Frame();
            Thread.Sleep(2);
        }
        Assert.Null(UnityEngine.Object.FindObjectOfType<RZ_RateLoader>());
    }

    [Fact]
    public void ServedConfigLandsInPlayerPrefs()
    {
        Engine.Reset();
        using var server = new Server((200, "{\"FileVersion\":\"2.1\",\"AppVersion\":\"1.9.0\",\"IsRateThisApp\":false," +
            "\"CrossInt1333\":[5,4,3,2,1],\"IsLockItem\":true,\"TypeOfCross\":3,\"IsBorderCross\":false}"));
        new GameObject("rate").AddComponent<RZ_RateWindowRemoteController>();
        RunWhileLoading();

        Assert.Equal(new[] { "GET " + Url + " HTTP/1.1" }, server.Requests);
        Assert.Equal("2.1", PlayerPrefs.GetString("FileVersion"));
        Assert.Equal("1.9.0", PlayerPrefs.GetString("AppVersion"));
        // The -1 defaults show that the booleans were written as 0, not merely left absent.
        Assert.Equal(0, PlayerPrefs.GetInt("IsRateThisApp", -1));
        for (int i = 0; i < 5; i++)
            Assert.Equal(5 - i, PlayerPrefs.GetInt("CrossInt_" + i));
        Assert.Equal(1, PlayerPrefs.GetInt("IsLockItem"));
        Assert.Equal(3, PlayerPrefs.GetInt("TypeOfCross"));
        Assert.Equal(0, PlayerPrefs.GetInt("IsBorderCross", -1));
    }

    [Fact]
    public void FailedAnswersAreRetriedUpToTheTriesAndKeepPlayerPrefs()
    {
        Engine.Reset();
        PlayerPrefs.SetInt("IsRateThisApp", 7);
        using var server = new Server((500, "{}"), (200, "not json"));
        new GameObject("rate").AddComponent<RZ_RateWindowRemoteController>();
        Engine.Frame();
        // a second Run while the first loads starts no second loader
        new GameObject("rate2").AddComponent<RZ_RateWindowRemoteController>();
        Assert.Single(UnityEngine.Object.FindObjectsOfType<RZ_RateLoader>());
        RunWhileLoading();

        // Five requests: one 500, then four answers that are not JSON, until the tries run out.
        Assert.Equal(5, server.Requests.Count);
        // The earlier IsRateThisApp value survives and FileVersion is never written.
        Assert.Equal(7, PlayerPrefs.GetInt("IsRateThisApp"));
        Assert.False(PlayerPrefs.HasKey("FileVersion"));
    }
}
