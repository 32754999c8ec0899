using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

// Every test touches the program's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The sample layout beside the runner (tests/bin is the program's start-up path), and the
/// program's own start.
/// </summary>
static class Layout
{
    public static readonly string Bin = Application.StartupPath;
    public static readonly string Top = Path.GetFullPath(Path.Combine(Bin, "..", ".."));
    public static readonly string Data = Path.Combine(Top, "tests", "Game2ch", "sample");

    /// <summary>
    /// A fresh sample layout, no saves and no stored settings.
    /// </summary>
    public static void Reset()
    {
        foreach (string folder in Directory.GetDirectories(Path.Combine(Top, "tests"), "bin1*"))
        {
            Directory.Delete(folder, true);
        }
        foreach (string folder in new[] { Path.Combine(Top, "tests", "Game2ch"), Path.Combine(Bin, "Save") })
        {
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }
        Registry.CurrentUser.DeleteSubKeyTree(@"Software\" + Constants.DefaultName, false);
        ProcessStartInfo script = new ProcessStartInfo("sh", "\"" + Path.Combine(Top, "stubs", "sample-layout.sh") + "\" \"" + Path.Combine(Top, "tests") + "\"");
        script.UseShellExecute = false;
        script.EnvironmentVariables["COPY_BUILD"] = "0";
        Process.Start(script).WaitForExit();
    }

    /// <summary>
    /// Runs the program's Main as the runtime would, with the given dialog answers.
    /// </summary>
    public static void Start(Ui ui)
    {
        MethodInfo main = typeof(Launcher).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
        ui.Run(() => main.Invoke(null, null));
    }

    /// <summary>
    /// A fresh layout and a program that has started and closed its title window: AppState and
    /// Launcher are as the program leaves them.
    /// </summary>
    public static void Started()
    {
        Reset();
        Start(new Ui().On<MainForm>(f => f.Close()));
    }

    /// <summary>
    /// Holds the modifier keys as the X keyboard state the program reads at start.
    /// </summary>
    public static void Hold(Keys keys)
    {
        Keys current = Control.ModifierKeys;
        Assembly forms = typeof(Form).Assembly;
        object keyboard = forms.GetType("System.Windows.Forms.XplatUIX11").GetField("Keyboard", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        byte[] state = (byte[])keyboard.GetType().GetField("key_state_table", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(keyboard);
        state[0x10] = (byte)((keys & Keys.Shift) != 0 ? 0x80 : 0);
        state[0x11] = (byte)((keys & Keys.Control) != 0 ? 0x80 : 0);
    }
}

/// <summary>
/// Answers the program's windows in order: each step waits for its window to be the top one,
/// then acts on it. A step not reached in 20 seconds, or one that throws, closes every window and
/// fails the test.
/// </summary>
sealed class Ui
{
    private readonly Queue<KeyValuePair<Func<Form, bool>, Action<Form>>> steps = new Queue<KeyValuePair<Func<Form, bool>, Action<Form>>>();
    private readonly List<string> steps_named = new List<string>();
    private Exception failure;
    private Stopwatch watch;
    private readonly HashSet<Form> seen = new HashSet<Form>();

    /// <summary>
    /// The texts of the message boxes answered, in order.
    /// </summary>
    public readonly List<string> Messages = new List<string>();

    /// <summary>
    /// Acts on the next window of type T, at least the given seconds after the step before.
    /// </summary>
    public Ui On<T>(Action<T> act, double after = 0) where T : Form
    {
        steps.Enqueue(new KeyValuePair<Func<Form, bool>, Action<Form>>(f => f is T && watch.Elapsed.TotalSeconds >= after, f => act((T)f)));
        steps_named.Add(typeof(T).Name);
        return this;
    }

    /// <summary>
    /// Answers the next message box with the button of that text (OK, Yes, No, Cancel).
    /// </summary>
    public Ui Answer(string button)
    {
        steps.Enqueue(new KeyValuePair<Func<Form, bool>, Action<Form>>(IsMessageBox, f =>
        {
            Messages.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
            f.Controls.OfType<Button>().First(b => b.Text == button).PerformClick();
        }));
        steps_named.Add("message box " + button);
        return this;
    }

    /// <summary>
    /// Answers the voice questions the session screen asks while no choice is stored: for each
    /// slot, the title, No to the registered order and Yes to random progress.
    /// </summary>
    public Ui Voices()
    {
        for (int slot = 0; slot < 2; slot++)
        {
            On<MessageDialog>(d => Click(d, "yesButton")).On<MessageDialog>(d => Click(d, "noButton")).On<MessageDialog>(d => Click(d, "yesButton"));
        }
        return this;
    }

    public static bool IsMessageBox(Form form)
    {
        return form.GetType().Name == "MessageBoxForm";
    }

    public void Run(Action flow)
    {
        Timer timer = new Timer();
        timer.Interval = 50;
        timer.Tick += OnTick;
        watch = Stopwatch.StartNew();
        timer.Start();
        try
        {
            flow();
        }
        catch (TargetInvocationException error)
        {
            ExceptionDispatchInfo.Capture(error.InnerException).Throw();
        }
        finally
        {
            timer.Stop();
            timer.Dispose();
            // Disposed here, so that no finalizer lays out a closed dialog's owner later.
            foreach (Form form in seen.Where(f => f.IsDisposed == false))
            {
                form.Dispose();
            }
            // The windows' leftovers are finalized here, between runs: finalized during the next
            // run, they can keep Mono's loop from seeing that run's main window close.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        if (failure != null)
        {
            ExceptionDispatchInfo.Capture(failure).Throw();
        }
        Assert.True(steps.Count == 0, "not reached: " + string.Join(", ", steps_named.Skip(steps_named.Count - steps.Count)));
    }

    private void OnTick(object sender, EventArgs e)
    {
        seen.UnionWith(Application.OpenForms.Cast<Form>());
        if (failure != null)
        {
            // One window a tick, the top one first, so that each modal loop ends before its owner
            // closes and the program's own loop sees its main window close.
            Form open = Application.OpenForms.Cast<Form>().LastOrDefault();
            if (open != null)
            {
                open.Close();
            }
            return;
        }
        if (steps.Count == 0)
        {
            if (watch.Elapsed.TotalSeconds > 30)
            {
                Fail(new TimeoutException("the flow did not end after its last step"));
            }
            return;
        }
        Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.IsDisposed == false);
        if (top == null || steps.Peek().Key(top) == false)
        {
            if (watch.Elapsed.TotalSeconds > 20)
            {
                Fail(new TimeoutException("waiting for " + steps_named[steps_named.Count - steps.Count] + ", top window " + (top == null ? "none" : top.GetType().Name)));
            }
            return;
        }
        Action<Form> act = steps.Dequeue().Value;
        watch.Restart();
        // Run outside the tick, so that the timer goes on ticking inside the dialogs it opens.
        top.BeginInvoke(new Action(() =>
        {
            try
            {
                act(top);
            }
            catch (Exception error)
            {
                Fail(error);
            }
        }));
    }

    private void Fail(Exception error)
    {
        if (failure == null)
        {
            failure = error;
        }
    }

    public static T Get<T>(object owner, string field)
    {
        return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).GetValue(owner);
    }

    public static void Click(object owner, string button)
    {
        Get<Button>(owner, button).PerformClick();
    }

    public static void Invoke(object owner, string method, params object[] arguments)
    {
        owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(owner, arguments);
    }
}

/// <summary>
/// The game-server stand-in, on the port the tests' configuration names.
/// </summary>
sealed class GameServer : IDisposable
{
    public const string Address = "http://127.0.0.1:8631/";
    private readonly Process process;

    public GameServer()
    {
        ProcessStartInfo start = new ProcessStartInfo("python3", "\"" + Path.Combine(Layout.Top, "stubs", "game_server.py") + "\" 8631");
        start.UseShellExecute = false;
        start.RedirectStandardError = true;
        process = Process.Start(start);
        process.ErrorDataReceived += (s, e) => { };
        process.BeginErrorReadLine();
        for (int i = 0; i < 100; i++)
        {
            try
            {
                Call("lobby");
                System.Threading.Thread.Sleep(200);
                Assert.False(process.HasExited, "the port is taken by another server");
                return;
            }
            catch (WebException)
            {
                System.Threading.Thread.Sleep(100);
            }
        }
    }

    /// <summary>
    /// One call as another client would make it.
    /// </summary>
    public string Call(string command)
    {
        using (WebClient client = new WebClient())
        {
            return client.DownloadString(Address + command);
        }
    }

    public void Dispose()
    {
        process.Kill();
        process.WaitForExit();
    }
}
