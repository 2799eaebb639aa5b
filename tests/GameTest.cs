// Shared fixture: every test starts from empty PlayerPrefs, a clean engine, an unpaid store and the console captured.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    static readonly string prefsFile = Path.Combine(Path.GetTempPath(), "escape-tests-" + Environment.ProcessId + ".txt");
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        PlayerPrefs.path = prefsFile;
        PlayerPrefs.DeleteAll();
        Screen.width = 1920;
        Screen.height = 1080;
        UnityPurchasing.approvePurchases = false;
        Engine.sceneLoader = Scenes.Load;
        Restart();
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Engine.Reset();
        File.Delete(prefsFile);
    }

    // A fresh app launch that keeps PlayerPrefs: no objects, and the statics a real launch starts without.
    protected static void Restart()
    {
        Engine.Reset();
        SetStatic(typeof(Purchaser), "m_StoreController", null);
        SetStatic(typeof(Purchaser), "m_StoreExtensionProvider", null);
        SetStatic(typeof(Purchaser), "productPurchasedSuccess", null);
        SetStatic(typeof(GameGlobalSettings), "coinsCountChanges", (Action<int>)(v => { }));
    }

    static void SetStatic(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
    }

    // Lays out scene n from the example and runs its first frame (the builder's Start).
    protected static void Open(int scene)
    {
        Scenes.Load(scene);
        Engine.Frame();
    }

    protected static object Field(object target, string name) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

    protected static GameObject Go(string path) => Scenes.Find(path) ?? throw new ArgumentException("no object " + path);
    protected static T Get<T>(string path) where T : class => Go(path).GetComponent<T>();
    protected static void Tap(string path) => TouchScript.Touch.Tap(Go(path));
    protected static void Key(KeyCode key) { Input.SetKey(key); Engine.Frame(); }
    protected static int Coins => GameGlobalSettings.CoinsCurrentValue;
    protected static float Alpha(string path) => Get<UIRect>(path).alpha;

    // Taps a move button and lets the fades end.
    protected static void Walk(string button) { Tap(button); Engine.Run(1); }

    // The item put into the first empty spare and selected, as picking it up and tapping its spare would.
    protected static Item Give(string item)
    {
        var it = Get<Item>(item);
        Inventory.Instance.PickUpItemWithOutPresenter(it);
        Inventory.Instance.SelectItem(Inventory.Instance.Slots.Skip(1).First(s => s.CurrentItem == it));
        return it;
    }

    protected string Log => log.ToString();
    protected void ClearLog() => log.GetStringBuilder().Clear();
    protected int Count(string text) => Log.Split('\n').Count(l => l.Contains(text));
}
