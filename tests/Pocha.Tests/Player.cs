using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The player of the account and menu tests: a device from the start, its logins through the login
/// screen's buttons and forms, and what its screen shows.
/// </summary>
static class Player {
    public static LoggedUser User { get { return GlobalState.Instance.LoggedUser; } }

    /// <summary>A new device, not started yet; the faults logged before it are not its own.</summary>
    public static GameSession NewDevice() {
        ForgetMenuPanel();
        Errors.Take();
        return new GameSession();
    }

    /// <summary>A new device at the login screen.</summary>
    public static GameSession AtLogin() {
        return NewDevice().StartAt(SceneNavigator.Scenes.login);
    }

    /// <summary>
    /// The menu reopens the panel it showed last, kept in a static field that a new start of the app
    /// clears and the tests' one process keeps: each test starts, and leaves, with the main menu.
    /// </summary>
    public static void ForgetMenuPanel() {
        typeof(UIMenuController).GetField("currentPanel", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, MenuPanel.MainMenu);
    }

    /// <summary>A new device, logged in as a guest, on the menu.</summary>
    public static GameSession Guest() {
        GameSession g = AtLogin();
        g.Do("UILoginController.OnGuestLoginButtonClicked");
        return Reach(g, "menu");
    }

    /// <summary>A new device, with a new account registered on it, on the menu.</summary>
    public static GameSession Registered(string username) {
        GameSession g = AtLogin();
        Register(g, username, username + "@mail.com", "secret1");
        return Reach(g, "menu");
    }

    /// <summary>Fills the register form, ticks the terms and sends it.</summary>
    public static void Register(GameSession g, string username, string email, string password, string repeated = null, bool terms = true) {
        g.Do("UILoginController.OnCustomRegisterButtonClicked");
        g.Do("wait 0.1");
        g.Do("type UIPanelRegister.emailField " + email);
        g.Do("type UIPanelRegister.usernameField " + username);
        g.Do("type UIPanelRegister.passwordField " + password);
        g.Do("type UIPanelRegister.repeatedPasswordField " + (repeated ?? password));
        g.Find<UIPanelRegister>().termsAndConditionsField.isOn = terms;
        g.Do("UIPanelRegister.OnSubmit");
    }

    /// <summary>Opens the login form, fills it and sends it.</summary>
    public static void LogIn(GameSession g, string user, string password, bool remember = false) {
        g.Do("UILoginController.OnCustomLoginButtonClicked");
        g.Do("wait 0.1");
        g.Do("type UIPanelLogin.userField " + user);
        g.Do("type UIPanelLogin.passwordField " + password);
        g.Find<UIPanelLogin>().autologinField.isOn = remember;
        g.Do("UIPanelLogin.OnSubmit");
    }

    /// <summary>The seats at the table, in their order.</summary>
    public static APlayer[] Seats() {
        return UnityEngine.Object.FindObjectsOfType<APlayer>().OrderBy(p => p.CustomId).ToArray();
    }

    /// <summary>The game that the bots at the table play.</summary>
    public static Game CurrentGame() {
        return UnityEngine.Object.FindObjectOfType<ABotPlayer>().Game;
    }

    /// <summary>Waits (a few seconds at most) until the scene is loaded and its curtain open.</summary>
    public static GameSession Reach(GameSession g, string scene) {
        g.WaitFor(() => g.Scene == scene);
        g.Do("wait 1");
        return g;
    }

    /// <summary>The text of that name on screen (the last one, if several), or null.</summary>
    public static string Text(GameSession g, string name) {
        return g.Texts().Where(t => t.StartsWith(name + ": ")).Select(t => t.Substring(name.Length + 2)).LastOrDefault();
    }

    /// <summary>Waits for the message to show, behind those queued before it.</summary>
    public static void AssertMessage(GameSession g, string message) {
        for (int i = 0; i < 20 && Text(g, "smallTxt") != message; i++) {
            g.Do("wait 0.5");
        }
        Assert.Equal(message, Text(g, "smallTxt"));
    }

    /// <summary>
    /// Runs frames in real time (5 s at most) until the condition holds: the game's connectivity
    /// check asks on a thread of its own, whose answer the frames alone don't wait for.
    /// </summary>
    public static void WaitForTheNetwork(GameSession g, Func<bool> condition) {
        for (int i = 0; i < 100 && !condition(); i++) {
            Thread.Sleep(50);
            g.Do("wait 0.1");
        }
    }
}

/// <summary>
/// The internet for the game's connectivity checks, which ask http://google.com for its page: a
/// local proxy that answers every request with that page's start, so that no outside address is
/// called. Without it there is no internet here and the checks fail. A slow one holds its answers
/// until it is left.
/// </summary>
sealed class Internet : IDisposable {
    const string Page = "<!doctype html><html itemscope=\"\" itemtype=\"http://schema.org/WebPage\" lang=\"en\"></html>";

    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    readonly IWebProxy before = WebRequest.DefaultWebProxy;
    readonly ManualResetEventSlim open;
    readonly ManualResetEventSlim answered = new ManualResetEventSlim();

    public Internet(bool slow = false) {
        open = new ManualResetEventSlim(!slow);
        listener.Start();
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        new Thread(Serve) { IsBackground = true }.Start();
    }

    void Serve() {
        try {
            while (true) {
                using (TcpClient client = listener.AcceptTcpClient()) {
                    try {
                        NetworkStream stream = client.GetStream();
                        StreamReader request = new StreamReader(stream, Encoding.ASCII);
                        while (!string.IsNullOrEmpty(request.ReadLine())) {
                        }
                        open.Wait();
                        byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/html\r\nContent-Length: " + Page.Length + "\r\nConnection: close\r\n\r\n" + Page);
                        stream.Write(answer, 0, answer.Length);
                        answered.Set();
                    } catch (IOException) {
                        // The asker hung up.
                    }
                }
            }
        } catch (Exception e) when (e is SocketException || e is InvalidOperationException || e is ObjectDisposedException) {
            // Stopped.
        }
    }

    /// <summary>
    /// The game asks on a thread of its own and takes the answer on its next frame: the internet
    /// answers and stays until it has (5 s at most), and that frame runs once the asker has read it.
    /// </summary>
    public void Dispose() {
        open.Set();
        answered.Wait(5000);
        Thread.Sleep(100);
        Host.Step();
        WebRequest.DefaultWebProxy = before;
        listener.Stop();
    }
}
