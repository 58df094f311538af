/*
 * Exercises the game's service code inside the hosted engine, driving it frame by frame through
 * EngineHost. Web requests run as coroutines in a scene while a raw loopback TcpListener acts as
 * the server, reached through one shared WebProxy that is swapped into HttpClient.DefaultProxy
 * only for the run. Run is the common path: it starts a game, registers and loads a scene whose
 * RequestHost starts each enumerator, then steps frames until a completion predicate holds. Other
 * tests cover ad pacing, analytics tracking, haptics and the performance scene, and they restore
 * shared singletons and proxy settings in finally blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;
using Cfg = AppModel.GameConfig;

/// <summary>
/// Services and tools: web requests through a local stand-in server, ads, analytics,
/// haptics and the performance scene.
/// </summary>
public class ServicesTests : EngineTest
{
    /// <summary>A scene object that starts the requests it is given, as a game script would.</summary>
    private class RequestHost : MonoBehaviour
    {
        /// <summary>
        /// Run's scene factory assigns this right after AddComponent, so it is filled before Start
        /// hands each enumerator to StartCoroutine.
        /// </summary>
        public IEnumerator[] requests;
        void Start() { foreach (IEnumerator r in requests) StartCoroutine(r); }
    }

    /// <summary>
    /// Each callback appends its name and a space, so the order of calls can be checked as one
    /// string, for example "failed ".
    /// </summary>
    private class AdRecorder : IAdDisplayDelegate
    {
        public string calls = "";
        public void adShown() { calls += "shown "; }
        public void adHidden() { calls += "hidden "; }
        public void adFailed() { calls += "failed "; }
    }

    // The stand-in's one HttpClient keeps the proxy it first sends through, so every test points this
    // same proxy at its own loopback port, and sets it back to no address afterwards.
    private static readonly WebProxy Proxy = new WebProxy();

    /// <summary>EasyRequest is internal to the game's assembly (as in Unity): its routines are called by name.</summary>
    private static IEnumerator Easy(string routine, params object[] args)
    {
        // Finds the type by name in the assembly that holds Ads and invokes the static method
        // named by routine with args; the result is cast so RequestHost can start it as a
        // coroutine.
        return (IEnumerator)typeof(Ads).Assembly.GetType("EasyRequest").GetMethod(routine).Invoke(null, args);
    }

    /// <summary>Runs the requests in a scene, with the proxy at the port, until done() or 2 s.</summary>
    private static void Run(int proxyPort, Func<bool> done, params IEnumerator[] requests)
    {
        // The default proxy is process-wide, so the finally block puts the saved one back even if
        // a step throws.
        IWebProxy saved = HttpClient.DefaultProxy;
        HttpClient.DefaultProxy = Proxy;
        // Only the Address changes between runs; the same Proxy instance stays the one the client
        // sends through.
        Proxy.Address = new Uri("http://127.0.0.1:" + proxyPort);
        try
        {
            Play.Commands.Start(Cfg.CubeCube, false);
            // The factory runs when the scene loads, creating the host object that starts this
            // call's requests.
            EngineHost.RegisterScene("net", () => new GameObject("net").AddComponent<RequestHost>().requests = requests);
            SceneManager.LoadScene("net");
            // At most 400 steps with a 5 ms sleep each, about 2 s of wall time; the loop ends
            // early once done() is true, and a timeout is not reported here, only by the caller's
            // asserts.
            for (int i = 0; i < 400 && !done(); i++)
            {
                EngineHost.Step();
                Thread.Sleep(5);
            }
        }
        finally
        {
            // Clearing the address first leaves the shared proxy pointing nowhere before the old
            // default comes back.
            Proxy.Address = null;
            HttpClient.DefaultProxy = saved;
        }
    }

    // ---- jobs ----

    [Fact]
    public void PostReachesTheServerAndItsJsonReplyReachesTheSessionAndOnDone()
    {
        // The reply body; its game and player values are expected to end up on the active
        // GameSession.
        const string json = "{\"game\":\"g7\",\"player\":\"p3\"}";
        // Port 0 lets the system pick a free loopback port, read back from LocalEndpoint.
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        string requestLine = null;
        // Serves exactly one connection: it keeps the request line, skips the headers, then writes
        // a fixed 200 reply whose Content-Length is the JSON's length, which equals its byte count
        // in ASCII.
        Task.Run(() =>
        {
            using (TcpClient client = server.AcceptTcpClient())
            using (NetworkStream stream = client.GetStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                requestLine = reader.ReadLine();
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }   // headers; the form is empty
                stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: "
                    + json.Length + "\r\nConnection: close\r\n\r\n" + json));
            }
        });
        // The session is replaced so the reply can be shown to fill in the game and player ids
        // while leaving the entry id "e1" in place.
        GameSession saved = GameSession.ActiveGame;
        GameSession.ActiveGame = new GameSession { entryId = "e1" };
        // The second toggle in the finally block is what brings the mode back for later tests.
        NetworkModel.Instance.toggleServerMode();   // to the development server, which speaks plain http
        try
        {
            Dictionary<string, object> reply = null;
            // The wait ends when the success callback fires; the error callback throws with the
            // request's error text instead.
            Run(((IPEndPoint)server.LocalEndpoint).Port, () => reply != null,
                Easy("Post", "login", new WWWForm(), (Action<Dictionary<string, object>>)(d => reply = d), (Action<UnityWebRequest>)(r => throw new Exception(r.error))));
            // A request sent through a proxy carries the absolute URL in its request line, so the
            // full server address is visible here.
            Assert.Equal("POST http://dev.gameserver.example/v1/login HTTP/1.1", requestLine);
            Assert.Equal("g7", reply["game"]);
            Assert.Equal(new[] { "g7", "p3", "e1" }, new[] { GameSession.ActiveGame.gameId, GameSession.ActiveGame.playerId, GameSession.ActiveGame.entryId });
        }
        finally
        {
            NetworkModel.Instance.toggleServerMode();
            server.Stop();
            GameSession.ActiveGame = saved;
        }
    }

    [Fact]
    public void RefusedConnectionReachesOnErrorWithTheRequest()
    {
        // Starting and at once stopping a listener gives a port with nothing listening, so
        // connections to it are refused.
        TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        int port = ((IPEndPoint)closed.LocalEndpoint).Port;
        closed.Stop();
        UnityWebRequest failed = null, failedHttp = null;
        string imageError = null, imageName = null;
        // All three requests run in one scene, and the wait lasts until each of their error
        // callbacks has fired.
        Run(port, () => failed != null && failedHttp != null && imageName != null,
            Easy("Post", "login", new WWWForm(), null, (Action<UnityWebRequest>)(r => failed = r)),
            Easy("PostHttp", "http://www.gamesite.example/score", new WWWForm(), null, (Action<UnityWebRequest>)(r => failedHttp = r)),
            Easy("GetImage", "ball.png", null, (Action<string, string>)((e, n) => { imageError = e; imageName = n; })));
        // isNetworkError marks a transport failure, as opposed to an HTTP error status.
        Assert.True(failed.isNetworkError);
        Assert.Contains("refused", failed.error, StringComparison.OrdinalIgnoreCase);
        Assert.True(failedHttp.isNetworkError);
        Assert.Equal("ball.png", imageName);
        Assert.Contains("refused", imageError, StringComparison.OrdinalIgnoreCase);
    }

    [Fact]
    public void InterstitialAnswersAtOnceThatNoAdWasShown()
    {
        AdRecorder game = new AdRecorder();
        // The answer is synchronous: adFailed has already been called by the time showInterstitial
        // returns.
        Ads.Instance.showInterstitial(game);
        Assert.Equal("failed ", game.calls);
        Assert.False(Ads.Instance.adVisible);
    }

    /// <summary>
    /// Starts a game with the given flag and loads an empty scene, so the scene's start time begins
    /// again.
    /// </summary>
    private static void Blank(bool skillz)
    {
        Play.Commands.Start(Cfg.CubeCube, skillz);
        EngineHost.RegisterScene("blank", () => { });
        SceneManager.LoadScene("blank");
    }

    [Fact]
    public void InterstitialWaitsForFourStartsAndThirtySecondsAndNeverWithSkillz()
    {
        // A fresh instance built through the non-public constructor keeps these counters apart
        // from Ads.Instance.
        Ads ads = (Ads)Activator.CreateInstance(typeof(Ads), true);   // a fresh count and time stamp
        // The first three starts give false, and the fourth and fifth give true.
        Assert.Equal(new[] { false, false, false, true, true }, Enumerable.Range(0, 5).Select(_ => ads.trackGameStart()));
        Blank(false);
        // 29 s is under the 30 s threshold; two more seconds make 31 s and pass it.
        EngineHost.Run(29f);
        Assert.False(ads.shouldShowInterstitial());
        EngineHost.Run(2f);
        Assert.True(ads.shouldShowInterstitial());

        // An ad shown (the ad SDK's callback) restarts the count and stamps the level time, 31 s.
        typeof(Ads).GetMethod("listenerEventShown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ads, null);
        // After the shown event the count is back to zero, so a single start gives false.
        Assert.False(ads.trackGameStart());
        // In the next scene the later stamp is dropped, so the 30 s count from the scene's start.
        SceneManager.LoadScene("blank");
        EngineHost.Run(1f);
        Assert.False(ads.shouldShowInterstitial());
        // 1 s plus 30.5 s makes 31.5 s since the load, over 30 s.
        EngineHost.Run(30.5f);
        Assert.True(ads.shouldShowInterstitial());

        // With the flag true, even 31 s and a start count already past four give false.
        Blank(true);
        EngineHost.Run(31f);
        Assert.False(ads.shouldShowInterstitial());
    }

    [Fact]
    public void TrackSendsTheEventAndItsValuesToBothServices()
    {
        // Three call forms: alternating keys and values, a dictionary, and a bare name, which
        // should all flatten the same way.
        Analytics.track("game Done", "multiplayer", 0, "score", 120);
        Analytics.track("home Multiplayer", new Dictionary<string, object> { { "level", 3 } });
        Analytics.track("home Singleplayer");
        string[] expected = { "game Done multiplayer=0 score=120", "home Multiplayer level=3", "home Singleplayer" };
        // Each event is flattened to its name followed by key=value pairs in stored order, so
        // names, values and order are compared in both recorders.
        Assert.Equal(expected, Amplitude.Instance.events.Select(e => string.Join(" ", e.properties.Select(p => p.Key + "=" + p.Value).Prepend(e.name))));
        Assert.Equal(expected, UnityEngine.Analytics.Analytics.events.Select(e => string.Join(" ", e.data.Select(p => p.Key + "=" + p.Value).Prepend(e.name))));
    }

    [Fact]
    public void ImpactsReachThePluginOnlyWhileHapticsAreOn()
    {
        try
        {
            AudioModel.enableHaptic(true);
            AudioModel.TriggerImpact(AudioModel.Impact.Medium);
            // The plugin records the impact's name as a string.
            Assert.Equal("Medium", iOSHapticController.instance.lastImpact);
            AudioModel.enableHaptic(false);
            AudioModel.TriggerImpact(AudioModel.Impact.Heavy);
            Assert.Equal("Medium", iOSHapticController.instance.lastImpact);
            // Disabling also persists 0 under "Setting-haptic"; the default of 1 makes a missing
            // key fail the check.
            Assert.Equal(0, PlayerPrefs.GetInt("Setting-haptic", 1));
        }
        finally
        {
            // Set directly so later tests start with haptics on.
            AudioModel.hapticEnabled = true;
        }
    }

    [Fact]
    public void PerfSceneShowsTheFrameRateOfTheHostsFrames()
    {
        Play.Commands.Start(Cfg.CubeCube, false);
        SceneManager.LoadScene("Perf");
        // After a second of host frames both readouts show 60.
        EngineHost.Run(1f);
        string screen = Play.Commands.Screen();
        Assert.Contains("text Average FPS: 60\n", screen);
        Assert.Contains("text FPS: 60\n", screen);
        // The Perf scene holds 100 PerfMover objects; the first one's position is compared across
        // the next run.
        PerfMover[] movers = EngineHost.SceneObjects.Select(g => g.GetComponent<PerfMover>()).Where(m => m != null).ToArray();
        Assert.Equal(100, movers.Length);
        Vector3 before = movers[0].transform.position;
        Time.timeScale = 0.5f;   // half-length frames: twice the rate
        EngineHost.Run(0.5f);
        Assert.NotEqual(before, movers[0].transform.position);
        // Both the average and the current readout move to 120 after half a second at a scale of
        // 0.5.
        Assert.Contains("text Average FPS: 120\n", Play.Commands.Screen());
        Assert.Contains("text FPS: 120\n", Play.Commands.Screen());
    }

    [Fact]
    public void AReleaseBuildPostsToTheProductionServerOverHttps()
    {
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        string requestLine = null;
        Task.Run(() =>
        {
            // Only the first line is read and the connection is closed without a reply, so the
            // request fails and its error callback ends the wait.
            using (TcpClient client = server.AcceptTcpClient())
                requestLine = new StreamReader(client.GetStream(), Encoding.ASCII).ReadLine();
        });
        UnityWebRequest failed = null;
        try
        {
            // The failed request is captured only to end the wait; the check is on what reached
            // the listener.
            Run(((IPEndPoint)server.LocalEndpoint).Port, () => failed != null,
                Easy("Post", "login", new WWWForm(), null, (Action<UnityWebRequest>)(r => failed = r)));
        }
        finally { server.Stop(); }
        Assert.Equal("CONNECT api.gameserver.example:443 HTTP/1.1", requestLine);   // the stand-in is no debug build: a TLS tunnel through the proxy
    }

    [Fact]
    public void PerfMonitorInSamplesModeShowsABarPerFrame()
    {
        Play.Commands.Start(Cfg.CubeCube, false);
        SceneManager.LoadScene("Perf");
        // The first fpsMonitor found among the scene's objects.
        fpsMonitor monitor = EngineHost.SceneObjects.Select(g => g.GetComponent<fpsMonitor>()).First(m => m != null);
        monitor.showSamples = true;   // before its Start, as the scene would have it: ten bars
        // Ten bar images are created under the monitor's parent and handed to it before any frame
        // runs.
        monitor.images = Enumerable.Range(0, 10).Select(i => Play.Kit.Image("Bar " + i, monitor.parent.transform)).ToArray();
        EngineHost.Run(1f);
        Assert.True(monitor.parent.activeInHierarchy);
        // In samples mode the parent panel is shown and the imgGood indicator stays inactive.
        Assert.False(monitor.imgGood.gameObject.activeSelf);
        // At 60 FPS every bar's anchorMax.y is 1, within three decimal places.
        Assert.All(monitor.images, bar => Assert.Equal(1f, ((RectTransform)bar.transform).anchorMax.y, 3));
        Assert.Contains("text FPS: 60\n", Play.Commands.Screen());
        Time.timeScale = 0.5f;   // twice the rate: ten frames later every bar shows it
        // Each frame writes one bar, so ten steps refresh all ten, and each then reads 2.
        for (int i = 0; i < 10; i++)
            EngineHost.Step();
        Assert.All(monitor.images, bar => Assert.Equal(2f, ((RectTransform)bar.transform).anchorMax.y, 3));
    }
}
