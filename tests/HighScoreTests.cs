/*
 * Drives the high-score paper end to end against a leaderboard server run in-process on a free
 * loopback port. Tests seed scores by posting form fields to that server, point the game at its
 * address with Start, script taps, typing and waits through Run, then compare the Paper markup and
 * saved PlayerPrefs. Server must run before Start so the address exists, and Post is also used
 * afterwards to read back what the server kept.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class HighScoreTests : GameTest
{
    static readonly HttpClient client = new HttpClient();

    /// <summary>
    /// Binding to port 0 makes the OS pick an unused port, which is then released; the last test
    /// relies on nothing listening on it.
    /// </summary>
    static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>Starts the leaderboard stand-in on a free loopback port; returns its address.</summary>
    static string Server()
    {
        int port = FreePort();
        new Thread(() => LeaderboardServer.Main(new[] { port.ToString() })) { IsBackground = true }.Start();
        // Polls up to 100 times, 20 ms apart (about 2 seconds), until a connection succeeds so
        // requests don't race the listener; if none does, the address is returned anyway.
        for (int i = 0; i < 100; i++)
            try
            {
                new TcpClient("127.0.0.1", port).Dispose();
                break;
            }
            catch (SocketException)
            {
                Thread.Sleep(20);
            }
        return "http://127.0.0.1:" + port + "/";
    }

    /// <summary>
    /// Each field is split at its first '=' only, so "name=a=b" posts key name with value a=b; the
    /// call blocks on both async steps and returns the reply body.
    /// </summary>
    static string Post(string url, params string[] fields) =>
        client.PostAsync(url, new FormUrlEncodedContent(fields.Select(f => f.Split('=', 2)).Select(f => KeyValuePair.Create(f[0], f[1]))))
            .Result.Content.ReadAsStringAsync().Result;

    [Fact]
    public void WithNoSavedNameThePaperAsksForOneTypedOnTheKeysThenListsTheServersScoresWithTheDeviceBest()
    {
        string url = Server();
        Post(url + "?upload", "id=1", "name=bob", "score=50");
        Post(url + "?upload", "id=2", "name=carl", "score=5");
        Post(url + "?upload", "id=" + SystemInfo.deviceUniqueIdentifier, "name=AnNa", "score=7");
        Start(url);
        PlayerPrefs.SetInt("highscore", 7);
        // Typing Ann, deleting one letter and typing Na checks that Backspace edits the name,
        // giving AnNa.
        Run("tap CreditsButton", "wait 5.2", "type Ann", "key Backspace", "type Na", "wait 0.1");
        Assert.Equal("<material=1>Your Name:\n</material><material=0>AnNa\n\n\n\n\n\n</material>", Paper);
        // The b typed after Return must not reach the name, which stays AnNa.
        Run("key Return", "type b", "tap Paper", "wait 0.1");
        Assert.Equal("AnNa", PlayerPrefs.GetString("name"));
        // Scores are listed highest first, 50, 7, 5, with the device's entry under its uploaded
        // name.
        Assert.Equal("<material=0>[AnNa]</material><material=1>\n\nHigh Scores:\n------------------------------\nbob: 50\nAnNa: 7\ncarl: 5\n\n\n\n\n" +
            "</material><material=0>Submit Score</material>\n", Paper.Replace("\r", ""));

        Run("tap Paper", "wait 1");
        Assert.True(Active("PlayButton"));
    }

    [Fact]
    public void SubmitScoreSendsTheNameAndTheDeviceBestWhichTheServerKeeps()
    {
        string url = Server();
        Start(url);
        PlayerPrefs.SetString("name", "Ann");
        PlayerPrefs.SetInt("highscore", 42);
        Run("tap CreditsButton", "wait 5.2", "tap PaperSubmit", "wait 0.1");
        // A post with another id and no score returns the stored name=score pairs, here only Ann's
        // 42.
        Assert.Equal("Ann=42", Post(url, "id=other"));
        Assert.Contains("Ann: 42", Paper);
    }

    [Fact]
    public void TappingTheNameOpensTheEditorWithTheSavedName()
    {
        Start(Server());
        PlayerPrefs.SetString("name", "Ann");
        Run("tap CreditsButton", "wait 5.2", "tap PaperName");
        Assert.Equal("<material=1>Your Name:</material>\n<material=0>Ann\n\n\n\n\n\n</material>", Paper);
        Run("type e", "key Return", "tap Paper", "wait 0.1");
        Assert.StartsWith("<material=0>[Anne]</material>", Paper);
        Assert.Contains("Anne: 0", Paper);
    }

    [Fact]
    public void ThePaperShowsTheRequestsErrorOrServerErrorForAMalformedReply()
    {
        // Nothing listens on the freed port, so the request fails and the paper shows the
        // connection error.
        Start("http://127.0.0.1:" + FreePort() + "/");
        PlayerPrefs.SetString("name", "Ann");
        Run("tap CreditsButton", "wait 5.2");
        Assert.StartsWith("<material=1>Connection refused", Paper);

        string url = Server();
        // Retargets the running controller at the live server without restarting the scene.
        Find<HighScoreController>().highscoreURL = url;
        // The newline in each name splits the server's reply into extra lines, one without '=' and
        // one whose score reads ten; both must show Server error.
        foreach (string name in new[] { "line\nwithout", "bob=ten\nx" })
        {
            Post(url + "?upload", "id=1", "name=" + name, "score=1");
            Run("tap Paper", "wait 6", "tap CreditsButton", "wait 5.2");
            Assert.Equal("<material=1>Server error\n</material>", Paper);
        }
    }
}
