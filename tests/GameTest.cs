/*
 * Starts the game as the host does, fresh for each test: its own PlayerPrefs file, a reset engine
 * and the game's statics as they were before any start. Then it plays as a player would: it runs
 * frames, and taps buttons and swipes words through the host's own commands, and presses back. An
 * exception the engine caught and logged fails the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	const float Frame = 1f / 30f;

	static readonly Type[] generics = { typeof(Singleton<ThemeHandler>), typeof(Singleton<Vocabulary>), typeof(DataContainer<Data.Root>), typeof(SingletonMonoBehaviour<GameManager>) };
	static readonly List<(FieldInfo field, object value)> statics;

	readonly string prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
	readonly List<string> log = new List<string>();

	/// <summary>
	/// The game's statics before any start, restored before each start.
	/// </summary>
	static GameTest()
	{
		statics = typeof(PlaySceneHandler).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters).Concat(generics)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			.Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToList();
	}

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefsPath);
	}

	public void Dispose()
	{
		Pump();
		File.Delete(prefsPath);
	}

	/// <summary>
	/// Starts the program, or starts it again on the same saved data; unless notices are asked
	/// for, today's daily reward counts as claimed and the update notice as seen.
	/// </summary>
	protected void Start(bool notices = false)
	{
		if(!notices && !PlayerPrefs.HasKey("REWARD_TODAY"))	PlayerPrefs.SetString("REWARD_TODAY", DateTime.Now.ToString("yyyy-MM-dd"));
		if(!notices)	PlayerPrefs.SetInt(UpdatePopupHandler.UPDATE_KEY, UpdatePopupHandler.UpdateNum);
		Pump();
		EngineLoop.Reset();
		foreach(var (field, value) in statics)	field.SetValue(null, value);
		new GameObject("PlaySceneHandler").AddComponent<PlaySceneHandler>();
		Step();
	}

	protected static void SkipTutorials()
	{
		foreach(string key in new[] { "0/0", "2/0", "3/0", "cookijar" })	PlayerPrefs.SetInt(key, 1);
	}

	/// <summary>
	/// Saves progress at pack p, level l, every level and pack before it cleared.
	/// </summary>
	protected static void Progress(int p, int l)
	{
		Root.gameData.record.currentPackIndex = p;
		Root.gameData.record.currentLevelIndex = l;
		Root.gameData.SaveContext();
		for(int i = 0; i < Root.packs.Length; i++)
		{
			Root.packs[i].record.isClearPack = i < p;
			Root.packs[i].SaveContext();
			foreach(Data.Level level in Root.packs[i].levels)
			{
				level.record.isClear = i < p || (i == p && level.levelIndex < l);
				level.SaveContext();
			}
		}
	}

	/// <summary>
	/// From the main screen, plays the saved level p, l.
	/// </summary>
	protected void Play(int p, int l)
	{
		Progress(p, l);
		Tap("OnPlay");
		Run(1.2f);
	}

	/// <summary>
	/// From a level, quits through the settings to its pack's level list.
	/// </summary>
	protected void QuitToLevelList()
	{
		Tap("OnSetting");
		Tap("OnQuit");
		Run(1.2f);
	}

	protected void Run(float seconds)
	{
		EngineLoop.Run(seconds);
		Pump();
	}

	protected void Step()
	{
		EngineLoop.Step(Frame);
		Pump();
	}

	/// <summary>
	/// Taps a button as the host's tap command does.
	/// </summary>
	protected void Tap(string method, string item = null)
	{
		Program.Tap(method, item);
		Step();
	}

	/// <summary>
	/// Swipes the word's letters as the host's swipe command does, and waits for the word's
	/// animation to end.
	/// </summary>
	protected void Swipe(string word, float wait = 1f)
	{
		Program.Swipe(word);
		Run(wait);
	}

	protected void Back()
	{
		Input.PressKey(KeyCode.Escape);
		Step();
	}

	/// <summary>
	/// Whether a line logged since the last call holds text; the lines are taken.
	/// </summary>
	protected bool Said(string text)
	{
		Pump();
		bool found = log.Any(line => line.Contains(text));
		log.Clear();
		return found;
	}

	void Pump()
	{
		List<string> lines = EngineLoop.TakeLog();
		log.AddRange(lines);
		string exception = lines.FirstOrDefault(line => line.StartsWith("Exception"));
		Assert.True(exception == null, exception);
	}

	protected static Data.Root Root { get { return DataContainer<Data.Root>.Data; } }
	protected static int Coins { get { return PriveLio.Wallet.GetItemCount("coin"); } }
	protected static string Top { get { return Scene.CurrentPopup().name; } }
	protected static GameObject Overlay { get { return Program.Overlay(); } }
	protected static GameObject Popup(string name) { return Overlay.transform.Find(name).gameObject; }

	/// <summary>
	/// The component T of the object named name under root, inactive ones included.
	/// </summary>
	protected static T Part<T>(GameObject root, string name) where T : Component
	{
		return root.GetComponentsInChildren<T>(true).First(c => c.name == name);
	}

	protected static string Text(GameObject root, string name) { return Part<TMPro.TextMeshPro>(root, name).text; }
	protected static bool Shows(GameObject root, string name) { return Part<Transform>(root, name).gameObject.activeInHierarchy; }

	protected static AnswerBoard Board(string popup = "PlayPopup") { return Popup(popup).GetComponentInChildren<AnswerBoard>(); }
	protected static List<LetterPlate> Plates { get { return Popup("PlayPopup").GetComponentsInChildren<LetterPlate>().ToList(); } }

	/// <summary>
	/// The play board row by row ('|' between rows): a found letter in capitals, a hinted one in
	/// small letters, an unsolved cell '_', no cell ' '.
	/// </summary>
	protected static string Cells(string popup = "PlayPopup")
	{
		Data.Level level = GameManager.Instance.CurLevel;
		List<AnswerWord> cells = Board(popup).AnswerWordList;
		return string.Join("|", Enumerable.Range(0, level.height).Select(y => string.Concat(cells.Skip(y * level.width).Take(level.width)
			.Select(w => string.IsNullOrEmpty(w.Word) ? " " : w.IsShow ? w.Word.ToUpper() : w.IsShowHint ? w.Word.ToLower() : "_"))));
	}

	/// <summary>
	/// The result the input board shows for the last word: right, found, wrong or extra.
	/// </summary>
	protected static string Feedback()
	{
		Color shown = Part<tk2dSlicedSprite>(Popup("PlayPopup"), "bg").color;
		var results = new Dictionary<string, Color> {
			{ "right", new Color(0.23f, 0.68f, 0.04f) }, { "found", new Color(0.98f, 0.6f, 0.01f) },
			{ "wrong", new Color(0.91f, 0.16f, 0.16f) }, { "extra", new Color(0.24f, 0.76f, 0.95f) } };
		return results.Where(r => Mathf.Abs(r.Value.r - shown.r) + Mathf.Abs(r.Value.g - shown.g) + Mathf.Abs(r.Value.b - shown.b) < 0.05f).Select(r => r.Key).FirstOrDefault();
	}

	/// <summary>
	/// The rows of the level list, top to bottom.
	/// </summary>
	protected static List<LevelWidget> Levels { get { return Popup("LevelPopup").GetComponentsInChildren<LevelWidget>().OrderByDescending(w => w.transform.localPosition.y).ToList(); } }

	/// <summary>
	/// Taps level n (from 1) of the level list and waits for the screen to change.
	/// </summary>
	protected void Level(int n)
	{
		Levels[n - 1].SendMessage("OnClick");
		Run(1.2f);
	}

	/// <summary>
	/// Taps pack i (counted over all bundles) of the pack list and waits for the screen to change.
	/// </summary>
	protected void Pack(int i)
	{
		foreach(PackageBundleWidget bundle in Popup("PackagePopup").GetComponentsInChildren<PackageBundleWidget>())	bundle.SendMessage("OnClickPack", i);
		Run(1.2f);
	}

	protected static bool Praised { get { return Shows(Popup("PlayPopup"), "phrase"); } }
}
