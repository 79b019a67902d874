/*
 * Runs a local HTTP server that answers every request with a version string, and points the game's
 * host mapping at it through an environment variable. Each test then starts the game and checks
 * whether the Update button is enabled and what the version label shows. Serve has to run before
 * Host.Start so that the game reaches the local server.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class UpdateCheckTests : Game
{
    /// <summary>
    /// Kept in a field so that each test can stop the server when it is done.
    /// </summary>
    HttpListener server;

    // A version server on this machine answering every request with the version.
    void Serve(string version)
    {
        // Binding to port 0 lets the system pick a free port; the probe is stopped so the
        // HttpListener can take that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        Task.Run(() =>
        {
            while (server.IsListening)
            {
                // GetContext blocks until a request arrives, so the loop runs on a pool thread.
                HttpListenerContext context = server.GetContext();
                byte[] body = Encoding.UTF8.GetBytes(version);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        });
        // The studio host name is mapped to the local server's address and port.
        Environment.SetEnvironmentVariable("GAME_WWW_HOSTS", "game-studio.example=127.0.0.1:" + port);
    }

    UIButton UpdateButton
    {
        // The "Update" text sits on a child of the button.
        get { return Label("Update").transform.parent.GetComponent<UIButton>(); }
    }

    [Fact]
    public void ANewerVersionOpensTheUpdateButtonWhichShowsTheAddressAndQuits()
    {
        // 0.8.0 must count as newer than the game's version, and 0.7.2 as the same.
        Serve("0.8.0");
        Host.Start();
        Host.Step(2);
        Assert.True(UpdateButton.isEnabled);

        Host.Click("Update");
        Assert.Contains("Application.OpenURL: http://game-studio.example/update", log);
        Assert.True(Engine.quitRequested);
        server.Stop();
    }

    [Fact]
    public void TheSameVersionIsShownOnTheLabel()
    {
        Serve("0.7.2");
        Host.Start();
        Host.Step(2);
        Assert.False(UpdateButton.isEnabled);
        Assert.NotNull(Label("version 0.7.2"));
        server.Stop();
    }

    [Fact]
    public void WithNoServerNothingChanges()
    {
        Host.Start();
        Host.Step(2);
        Assert.False(UpdateButton.isEnabled);
        // With no server, no version label appears.
        Assert.Null(Label("version"));
    }
}
