/*
 * Drives the game from standard input without a player. Main registers the scenes, loads either
 * the scene named by the first argument or build index 0, and then steps the engine one fixed
 * frame at a time. A background thread queues the input lines, so the frame loop never blocks on
 * the console. Do runs one command per line, echoes it first, and may return a wait in seconds;
 * while that wait runs down, the loop keeps stepping frames without taking more input. Tap calls a
 * component method by reflection, as a button click would, and show prints what is on screen.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

/// <summary>
/// The start: does the engine's part. Loads build index 0 (or the scene named by the first argument), runs
/// 60 frames a second and hands on each line of standard input as the engine would deliver it.
/// </summary>
public static class Program
{
    /// <summary>
    /// One frame of simulated time. Both EngineHost.Step calls in this file pass it, and the loop
    /// counts waits down by it.
    /// </summary>
    public const float Frame = 1f / 60f;

    /// <summary>The popups and pictures that <c>show</c> names when they are on screen (they carry no text).</summary>
    static readonly string[] Shown = { "ButtonPanel", "Exit", "PremiumPanel", "SignIn", "HintPanel", "SkipPanel", "HintPanel_Stuck",
        "PresentBox", "ConfirmPanel", "FacebookPanel", "ResultPanel", "MedalPop1", "MedalPop2", "MedalPop3", "MessagePanel",
        "ConnectionTip", "Mode1Tutorial", "MaxSliceTutorial", "Congratulation", "StartPointer", "EndPointer", "Worm" };

    public static void Main(string[] args)
    {
        // Registration comes first, so that "start", "game" and "open" exist under indexes 0 to 2
        // when a scene is loaded.
        Scenes.Register();
        // Running with NETWORK=off makes the engine report no internet reachability for the whole
        // run.
        if (Environment.GetEnvironmentVariable("NETWORK") == "off")
        {
            Application.internetReachability = NetworkReachability.NotReachable;
        }
        if (args.Length > 0)
        {
            EngineHost.LoadScene(args[0]);
        }
        else
        {
            EngineHost.LoadScene(0);
        }
        BlockingCollection<string> lines = new BlockingCollection<string>();
        // Console.ReadLine blocks, so input is read on a background thread. At end of input,
        // CompleteAdding lets the loop below finish once the queue is drained.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        // Seconds left before the next line may run. The value is only compared against zero, so
        // it may keep dropping below it; for example, "wait 0.5" holds input for about 30 frames.
        float waiting = 0f;
        while (!EngineHost.QuitRequested)
        {
            if (waiting <= 0f)
            {
                if (lines.TryTake(out string line))
                {
                    waiting = Do(line);
                }
                else if (lines.IsCompleted)
                {
                    // Input has ended and every queued line has run, so the loop stops even though
                    // no quit was requested.
                    break;
                }
            }
            EngineHost.Step(Frame);
            waiting -= Frame;
            // Sleeps about one frame of real time so the run moves near real speed; the game's
            // time still comes only from Frame.
            Thread.Sleep(16);
        }
    }

    /// <summary>Carries out one input line; returns the seconds to wait before the next.</summary>
    public static float Do(string line)
    {
        Console.WriteLine("> " + line);
        // Repeated spaces are dropped, so a blank line yields no words and falls to the empty
        // case.
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (a.Length == 0 ? "" : a[0])
        {
            case "tap":
                // Form: tap object method [ints]. The extra words are parsed as ints and boxed, so
                // only methods whose parameters take ints can be matched.
                Tap(a[1], a[2], a.Skip(3).Select(s => (object)int.Parse(s)).ToArray());
                break;
            case "swipe":
                // Form: swipe x1 y1 x2 y2. The press at the first point and the release at the
                // second fall in different frames.
                EngineHost.SetMouse(true, new Vector2(Number(a[1]), Number(a[2])));
                EngineHost.Step(Frame);
                EngineHost.SetMouse(false, new Vector2(Number(a[3]), Number(a[4])));
                break;
            case "touch":
                EngineHost.Touch(EngineHost.Find(a[1]), EngineHost.Find(a[2]));
                break;
            case "slide":
                // The finger drags the scroller to the value, then lifts: the slider's pointer-up calls OnNotScroll.
                EngineHost.Find("Scroller").GetComponent<Slider>().value = Number(a[1]);
                Tap("GameUI", "OnNotScroll", new object[0]);
                break;
            case "key":
                EngineHost.PressKey(KeyCode.Escape);
                break;
            case "focus":
                EngineHost.Focus(bool.Parse(a[1]));
                break;
            case "wait":
                // The only command that delays the next line; every other command returns 0 at the
                // end.
                return Number(a[1]);
            case "show":
                // Prints non-empty texts, then each skeleton's current track-0 animation, then the
                // names from Shown that are active in the hierarchy. Newlines are flattened so
                // each item fits on one line.
                foreach (string text in EngineHost.VisibleTexts().Where(t => t.Length > 0))
                {
                    Console.WriteLine("| " + text.Replace("\n", " "));
                }
                foreach (SkeletonGraphic skeleton in EngineHost.Active<SkeletonGraphic>().Where(s => s.AnimationState.Current(0) != null))
                {
                    Console.WriteLine("| [" + skeleton.name + ": " + skeleton.AnimationState.Current(0) + "]");
                }
                foreach (string name in Shown)
                {
                    GameObject go = EngineHost.Find(name);
                    if (go != null && go.activeInHierarchy)
                    {
                        Console.WriteLine("| [" + name + "]");
                    }
                }
                break;
            case "quit":
                Application.Quit();
                break;
            case "":
                break;
            default:
                Console.WriteLine("unknown input: " + line);
                break;
        }
        return 0f;
    }

    /// <summary>A button's click: the named method of a component on the named object.</summary>
    static void Tap(string objectName, string method, object[] args)
    {
        GameObject go = EngineHost.Find(objectName);
        // Picks the first component whose type has a public method of that name that accepts the
        // argument types. With no object or no such method, nothing is called.
        Component target = go == null ? null : go.GetComponents<Component>()
            .FirstOrDefault(c => c.GetType().GetMethod(method, args.Select(x => x.GetType()).ToArray()) != null);
        if (target == null)
        {
            Console.WriteLine("nothing to tap: " + objectName + " " + method);
            return;
        }
        try
        {
            target.GetType().GetMethod(method, args.Select(x => x.GetType()).ToArray()).Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            // Invoke wraps the method's own exception. The inner one is printed and added to
            // EngineHost.Errors, and the run goes on.
            Console.WriteLine("Exception: " + e.InnerException);
            EngineHost.Errors.Add(e.InnerException.ToString());
        }
    }

    static float Number(string s)
    {
        // Invariant culture makes "0.5" parse as one half whatever the machine's locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }
}
