/*
 * One test for each thing the game does, each played the way a player would through the host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit makes a new instance for each test, so each test gets a new, empty PlayerPrefs file from
/// GameTest; the tests expect such a save to start with 100 coins and, unless SkipTutorials runs
/// first, with every tutorial still due.
/// </summary>
public class PlayTests : GameTest
{
	[Fact]
	public void StartShowsCoinsUpdateNoticeOnceAndDailyRewardWhenDue()
	{
		// With notices asked for on an empty save, Start writes neither the reward date nor the
		// update key, yet the daily reward, not the update notice, is expected on top.
		Start(notices: true);
		Assert.True(Popup("MainPopup").activeSelf);
		Assert.Equal("100", Text(Overlay, "textCoin"));
		Assert.Equal("DailyRewardPopup", Top);
		Tap("OnClaim");
		Run(3);
		Assert.Equal("MainPopup", Top);

		// A past date makes the reward due on the next start, and now the update notice is
		// expected first; tapping OK uncovers the reward.
		PlayerPrefs.SetString("REWARD_TODAY", "2000-01-01");
		Start(notices: true);
		Assert.Equal("UpdatePopup", Top);
		Tap("OnOK");
		Assert.Equal("DailyRewardPopup", Top);

		// The reward was left unclaimed, so it shows again, while the update notice, seen once,
		// stays closed.
		Start(notices: true);
		Assert.False(Popup("UpdatePopup").activeSelf);
		Assert.Equal("DailyRewardPopup", Top);
	}

	[Fact]
	public void MainScreenPlaysSavedLevelOpensCollectionContactAndQuit()
	{
		SkipTutorials();
		Start();
		Tap("OnCollection");
		Assert.Equal("CollectionPopup", Top);
		Tap("OnClose");
		Tap("OnContact");
		Assert.True(Said("feedback: open the feedback mail"));
		Back();
		Assert.Equal("QuitPopup", Top);
		Tap("OnStay");

		Play(1, 1);
		// Level index 1 of pack 1 is titled "Egg - 2": the number shown counts from 1.
		Assert.Equal("Egg - 2", Text(Popup("PlayPopup"), "title"));
		Tap("OnSetting");
		Tap("OnHome");
		Run(1.2f);
		Assert.Equal("MainPopup", Top);
		Play(4, 0);
		Assert.Equal("Butter - 2", Text(Popup("PlayPopup"), "title"));
	}

	[Fact]
	public void SwipedWordsAreGradedPraisedAndSaved()
	{
		SkipTutorials();
		Start();
		Play(0, 1);
		Assert.Equal(new[] { "A", "E", "R", "T" }, Plates.Select(p => p.Word).OrderBy(w => w));
		// Each plate lies 2.4 units from the centre, compared to three decimal places, and the
		// next line checks that no two share a spot.
		Assert.All(Plates, p => Assert.Equal(2.4f, p.transform.localPosition.magnitude, 3));
		Assert.Equal(4, Plates.Select(p => p.transform.localPosition.ToString()).Distinct().Count());
		// Three rows of four: the top row is four cells, and the two rows below have cells only in
		// columns 1 and 3.
		Assert.Equal("____| _ _| _ _", Cells());

		Swipe("ART");
		Assert.Equal("right", Feedback());
		// ART fills column 1 from the top down: A, then R, then T.
		Assert.Equal("_A__| R _| T _", Cells());
		Swipe("ART");
		Assert.Equal("found", Feedback());
		Swipe("TR");
		Assert.Equal("wrong", Feedback());
		Swipe("TEA");
		Assert.Equal("extra", Feedback());
		// TEA, absent from the board, is graded extra and stored in level 0/1's list of extra
		// words.
		Assert.Equal(new[] { "TEA" }, Root.packs[0].levels[1].record.extraWords);
		// Four wrong swipes 0.2 seconds apart and a two-second pause lead up to EAT, which is
		// expected to bring up the praise phrase.
		for(int i = 0; i < 4; i++)	Swipe("RT", 0.2f);
		Run(2);
		Swipe("EAT");
		Assert.True(Praised);

		// After a restart on the same save, ART in column 1 and EAT in column 3 are still found,
		// so found words outlast a restart.
		Start();
		Play(0, 1);
		Assert.Equal("_A_E| R A| T T", Cells());
	}

	[Fact]
	public void ClearingLevelsMovesProgressPlaysOnAndPaysThePackReward()
	{
		SkipTutorials();
		Start();
		Play(0, 0);
		Swipe("WHO");
		Swipe("HOW", 6);
		Assert.Equal("ClearPopup", Top);
		// HOW runs down column 2 and crosses WHO in the middle row at its O.
		Assert.Equal("  H|WHO|  W", Cells("ClearPopup"));
		Assert.Equal(1, Root.gameData.record.currentLevelIndex);
		Tap("OnNext");
		Run(2.5f);
		Assert.Equal("Sugar - 2", Text(Popup("PlayPopup"), "title"));

		Swipe("RATE");
		Swipe("ART");
		// EAT finishes level 1, the last of pack 0, so progress moves on to pack 1, level 0.
		Swipe("EAT", 8);
		Assert.Equal("ClearPopup", Top);
		Assert.True(Shows(Popup("ClearPopup"), "packClearObj0"));
		Assert.Equal(1, Root.gameData.record.currentPackIndex);
		Assert.Equal(0, Root.gameData.record.currentLevelIndex);
		Back();
		Run(0.6f);
		// Just after the clear screen closes, the coins are still in flight and the count is
		// unchanged; two seconds later the pack reward has landed: 100 + 20 = 120.
		Assert.Equal(100, Coins);
		Assert.True(Overlay.GetComponentsInChildren<tk2dSprite>().Count(s => s.name == "coin") >= 3);
		Run(2);
		Assert.Equal(120, Coins);
		Assert.Equal("PackagePopup", Top);
	}

	[Fact]
	public void ShuffleMovesEachLetterToThePlaceOfItsNewOrder()
	{
		SkipTutorials();
		Start();
		Play(0, 1);
		// The private list is read once by reflection; the same object is checked after each
		// shuffle, while before holds a copy of the first order.
		var order = (List<LetterPlate>)typeof(GameManager).GetField("letterPlateList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameManager.Instance);
		var before = order.ToList();
		// A shuffle can give back the order it started from, so OnShuffle is tapped until the
		// order differs.
		do
		{
			Tap("OnShuffle");
			Run(1);
		}
		while(order.SequenceEqual(before));
		for(int i = 0; i < order.Count; i++)
		{
			// Plate i of the new order must sit i quarter turns clockwise from the top of the 2.4
			// circle: i = 0 gives (0, 2.4), i = 1 gives (2.4, 0), i = 2 gives (0, -2.4).
			float rad = i * 90f * Mathf.Deg2Rad;
			Assert.True((order[i].transform.localPosition - new Vector3(2.4f * Mathf.Sin(rad), 2.4f * Mathf.Cos(rad), 0)).magnitude < 1e-3f, order[i].Word);
		}
	}

	[Fact]
	public void HintCostsFiftyCoinsIsSavedAndOpensTheStoreWhenShort()
	{
		SkipTutorials();
		Start();
		Play(0, 1);
		Tap("OnHint");
		// A hint costs 50 of the starting 100 coins and shows the first letter, r, in small
		// letters; its cell index 0 is saved.
		Assert.Equal(50, Coins);
		Assert.Equal("r___| _ _| _ _", Cells());
		Assert.Equal(new[] { 0 }, Root.packs[0].levels[1].record.hintIndex);

		Start();
		Play(0, 1);
		// After the restart the hint still shows and 50 coins remain, so the second hint brings
		// the wallet to 0 and shows a.
		Assert.Equal("r___| _ _| _ _", Cells());
		Tap("OnHint");
		Assert.Equal(0, Coins);
		Assert.Equal("ra__| _ _| _ _", Cells());
		// With no coins left, a hint opens the store instead and shows nothing.
		Tap("OnHint");
		Assert.Equal("StorePopup", Top);
		Assert.Equal("ra__| _ _| _ _", Cells());
	}

	[Fact]
	public void ExtraWordsFillTheCookieJarWhichPaysOnClaim()
	{
		// Without SkipTutorials, the first extra word also brings up the cookie jar tutorial,
		// which two OK taps close.
		Start();
		Play(0, 1);
		Swipe("TEA");
		Assert.Equal("TutorialPopup", Top);
		Assert.Contains("an extra word", Text(Popup("TutorialPopup"), "desc"));
		Tap("OnClickOK");
		Run(0.3f);
		Tap("OnClickOK");
		Run(1);
		Assert.Equal("PlayPopup", Top);
		Assert.Equal("extra", Feedback());
		foreach(string word in new[] { "ATE", "EAR", "ERA", "RAT" })	Swipe(word);
		Assert.Equal(5, Root.gameData.record.totalCookieJarCount);
		Assert.Equal("cookiejar_full", Part<tk2dSprite>(Popup("PlayPopup"), "jar").spriteName);

		Tap("OnCookiejar");
		GameObject jar = Popup("ExtraWordPopup");
		Assert.Equal("5/5", Text(jar, "findCount"));
		Assert.Equal("x10", Text(jar, "count"));
		Assert.True(Shows(jar, "btn_claim"));
		Tap("OnList");
		// Rows are read top to bottom with two words each, so five words leave the last row's
		// second text empty.
		var rows = Popup("ExtraWordListPopup").GetComponentsInChildren<ExtraWordWidget>().OrderByDescending(w => w.transform.localPosition.y)
			.Select(w => Text(w.gameObject, "text1") + " " + Text(w.gameObject, "text2")).ToList();
		Assert.Equal(new[] { "TEA ATE", "EAR ERA", "RAT " }, rows);
		Tap("OnClose");
		Tap("OnHowTo");
		GameObject howTo = Popup("HowToExtraWordPopup");
		// The guide's left arrow is off on its first page, and one step right turns the right
		// arrow off, so the guide has two pages.
		Assert.False(Part<BoxCollider>(howTo, "colliderLeft").enabled);
		Tap("OnRight");
		Run(0.6f);
		Assert.False(Part<BoxCollider>(howTo, "colliderRight").enabled);
		Assert.True(Part<BoxCollider>(howTo, "colliderLeft").enabled);
		Tap("OnClose");
		Tap("OnClaim");
		Run(2.5f);
		// Claiming pays the x10 shown, 100 + 10 = 110, and empties the jar.
		Assert.Equal(110, Coins);
		Assert.Equal("0/5", Text(jar, "findCount"));
		Assert.False(Shows(jar, "btn_claim"));
	}

	[Fact]
	public void ButterflyMovesAsWordsAreFoundAndPaysFiveCoins()
	{
		Start();
		// Without SkipTutorials, level 2/0 opens with its tutorial, which one OK tap closes.
		Play(2, 0);
		Tap("OnClickOK");
		Run(0.5f);
		Assert.Equal("PlayPopup", Top);
		// The butterfly starts on cell 3 and moves to cell 10 once TEN is found.
		Assert.Equal(new[] { 3 }, Butterfly());
		Swipe("TEN");
		Assert.Equal(new[] { 10 }, Butterfly());
		// Caught while the cookie jar's coins still fly, it pays all the same.
		Root.gameData.record.totalCookieJarCount = 5;
		Tap("OnCookiejar");
		Tap("OnClaim");
		Tap("OnClose");
		Swipe("ONE", 3);
		// 115 = 100 starting coins + 10 from the jar + 5 from the butterfly, which ONE catches; it
		// then sits on a single cell not yet found.
		Assert.Equal(115, Coins);
		int moved = Assert.Single(Butterfly());
		Assert.False(Board().AnswerWordList[moved].IsShow);

		// The last word catches it, and a shuffle that ends during that flight leaves the clear
		// to come.
		Swipe("STONE", 3);
		// With no wait, OnShuffle comes in the very next frame after NEST; eight seconds then let
		// the clear screen appear.
		Swipe("NEST", 0);
		Tap("OnShuffle");
		Run(8);
		Assert.Equal("ClearPopup", Top);
	}

	/// <summary>
	/// Indices run row by row, as in Cells, so the cell at column x of row y has index y times the
	/// level's width plus x; the board is looked up again for each index.
	/// </summary>
	int[] Butterfly()
	{
		return Enumerable.Range(0, Board().AnswerWordList.Count).Where(i => Board().AnswerWordList[i].IsSpecialWord).ToArray();
	}

	[Fact]
	public void BonusWordPraisesAndHintsItsLinkedCells()
	{
		SkipTutorials();
		Start();
		Play(3, 0);
		// SHE is expected to fill cells 16, 24 and 32 and only hint cells 29, 30 and 11.
		Swipe("SHE");
		Assert.True(Said("sound: bonusfind"));
		Assert.True(Praised);
		var cells = Board().AnswerWordList;
		Assert.True(cells[16].IsShow && cells[24].IsShow && cells[32].IsShow);
		Assert.True(cells[29].IsShowHint && cells[30].IsShowHint && cells[11].IsShowHint);
	}

	[Fact]
	public void TutorialsRunOnceAndAcceptOnlyTheirWord()
	{
		Start();
		Play(0, 0);
		Assert.Equal("TutorialPopup", Top);
		Assert.Contains("Swipe 'WHO'", Text(Popup("TutorialPopup"), "desc"));
		// While the tutorial asks for WHO, HOW is graded wrong and the board stays blank, though
		// HOW is a word of this level.
		Swipe("HOW");
		Assert.Equal("wrong", Feedback());
		Assert.Equal("  _|___|  _", Cells());
		Swipe("WHO", 2);
		Assert.Contains("Swipe 'HOW'", Text(Popup("TutorialPopup"), "desc"));
		Swipe("HOW", 6);
		Assert.Equal("ClearPopup", Top);
		Back();
		Run(1);
		// The replay from the list opens straight to play, so the level 0/0 tutorial does not run
		// a second time.
		Level(1);
		Assert.Equal("PlayPopup", Top);

		Tap("OnSetting");
		Tap("OnHome");
		Run(1.2f);
		Play(2, 0);
		Assert.Equal("TutorialPopup", Top);
		Assert.Equal("Tutorial_3", TutorialPopupHandler.TutorialName);
		Tap("OnClickOK");
		Run(0.5f);
		Assert.Equal("PlayPopup", Top);

		Tap("OnSetting");
		Tap("OnHome");
		Run(1.2f);
		Play(3, 0);
		Assert.Equal("Tutorial_4", TutorialPopupHandler.TutorialName);
		Swipe("HEAR");
		// While Tutorial_4 runs, HEAR is not accepted and cell 11 stays unsolved; SHE fills cell
		// 16.
		Assert.False(Board().AnswerWordList[11].IsShow);
		Swipe("SHE", 3.5f);
		Assert.True(Board().AnswerWordList[16].IsShow);
		Tap("OnClickOK");
		Run(0.5f);
		Assert.Equal("PlayPopup", Top);
	}

	[Fact]
	public void LevelListMarksLevelsPlaysOpenOnesAndAsksForARatingOnce()
	{
		SkipTutorials();
		Start();
		Play(1, 0);
		QuitToLevelList();
		// Quitting level 1/0 to the list brings up the rating dialog; after two Backs the list is
		// on top.
		Assert.Equal("RatePopup", Top);
		Back();
		Back();
		Assert.Equal("LevelPopup", Top);
		Assert.Equal("Egg", Text(Popup("LevelPopup"), "title"));
		// With progress at 1/0, level 1 is open and level 2 locked, so tapping level 2 leaves the
		// list on top.
		Assert.Equal(new[] { "Cookie_level_open", "Cookie_level_lock" }, Levels.Select(w => Part<tk2dSprite>(w.gameObject, "bg").spriteName));
		Level(2);
		Assert.Equal("LevelPopup", Top);
		Tap("OnCollection");
		Assert.Equal("CollectionPopup", Top);
		Tap("OnClose");
		Tap("OnBack");
		Run(1);
		Assert.Equal("PackagePopup", Top);

		Pack(0);
		Assert.Equal(new[] { "Cookie_level_clear", "Cookie_level_clear" }, Levels.Select(w => Part<tk2dSprite>(w.gameObject, "bg").spriteName));
		Back();
		Run(1);
		Pack(1);
		Assert.Equal("LevelPopup", Top);
		Level(1);
		Assert.Equal("Egg - 1", Text(Popup("PlayPopup"), "title"));
	}

	[Fact]
	public void PackListCelebratesANewlyClearedBundleOnce()
	{
		Start();
		Play(3, 1);
		// Bundle 0 is saved as already celebrated, so clearing pack 3 below is expected to
		// celebrate the Master bundle only.
		Root.packBundle.record.lastClearBundle = 0;
		Root.packBundle.SaveContext();
		Swipe("PLUMS");
		Swipe("LUMP");
		Swipe("SUM", 8);
		Tap("OnNextPack");
		Run(4);
		Assert.Equal("PackageClearPopup", Top);
		Assert.Equal("Master Patissier.", Text(Popup("PackageClearPopup"), "patissier"));
		Tap("OnShare");
		Assert.True(Said("share: Certificate from"));
		Tap("OnClaim");
		Run(2);
		Assert.Equal("PackagePopup", Top);
		var bundles = Popup("PackagePopup").GetComponentsInChildren<PackageBundleWidget>();
		Assert.Equal(new[] { "Apprentice", "Master" }, bundles.Select(b => b.BundleName));
		Assert.Equal(new[] { "Sugar", "Egg" }, new[] { "packNames0", "packNames1" }.Select(n => Text(bundles[0].gameObject, n)));
		Assert.True(bundles.All(b => Shows(b.gameObject, "img_collection")));

		Tap("OnCollection");
		Assert.Equal("CollectionPopup", Top);
		Tap("OnClose");
		// Bundle 0 lists packs 0 and 1, Sugar and Egg, so Pack(2), counted over all bundles, is
		// expected to open Flour.
		Pack(2);
		Assert.Equal("Flour", Text(Popup("LevelPopup"), "title"));
		Back();
		Run(2);
		Assert.Equal("PackagePopup", Top);
		Tap("OnBack");
		Run(1);
		Assert.Equal("MainPopup", Top);
	}

	[Fact]
	public void CollectionShowsBundlesInRowsOfThreeWithTheClearedCount()
	{
		Start();
		// Progress 2/0 marks packs 0 and 1 cleared; Apprentice is expected complete, Master empty.
		Progress(2, 0);
		Root.packBundle.record.lastClearBundle = 0;
		Tap("OnCollection");
		GameObject collection = Popup("CollectionPopup");
		var boxes = collection.GetComponentsInChildren<CollectionBoxWidget>().OrderBy(b => b.transform.localPosition.x).ToList();
		Assert.Equal(new[] { "Apprentice", "Master", "Coming Soon" }, boxes.Select(b => Text(b.gameObject, "title")));
		Assert.Equal(new[] { "apprentice", "collection_empty", "collection_comingsoon" }, boxes.Select(b => Part<tk2dSprite>(b.gameObject, "img_collection").spriteName));
		// Sorted by x, the boxes form one row of three, 3 units apart and centred on 0.
		Assert.Equal(new[] { -3f, 0f, 3f }, boxes.Select(b => b.transform.localPosition.x));
		Assert.Single(boxes.Select(b => b.transform.localPosition.y).Distinct());
		// One cleared bundle out of two, the total written with two digits.
		Assert.Equal("1/02", Text(collection, "text"));
		Back();
		Assert.Equal("MainPopup", Top);
	}

	[Fact]
	public void DailyRewardPaysEachNewDayWithACoinFlight()
	{
		Start(notices: true);
		Assert.Equal(1f, Part<tk2dSprite>(Popup("DailyRewardPopup"), "icon_coins0").color.a);
		Tap("OnClaim");
		// 0.6 seconds after the claim at least three coins are flying and the wallet still reads
		// 100; 2.5 seconds later the 20 coins have landed.
		Run(0.6f);
		Assert.True(Overlay.GetComponentsInChildren<tk2dSprite>().Count(s => s.name == "coin") >= 3);
		Assert.Equal(100, Coins);
		Run(2.5f);
		Assert.Equal(120, Coins);
		Assert.Equal("MainPopup", Top);

		// Start writes today's date only when REWARD_TODAY is missing, so this past date stays and
		// the reward is due again.
		PlayerPrefs.SetString("REWARD_TODAY", "2000-01-01");
		Start();
		// On the second day the first day's icon is dimmed to half and the second is full; its
		// reward is 25, 120 + 25 = 145.
		Assert.Equal(0.5f, Part<tk2dSprite>(Popup("DailyRewardPopup"), "icon_coins0").color.a);
		Assert.Equal(1f, Part<tk2dSprite>(Popup("DailyRewardPopup"), "icon_coins1").color.a);
		Tap("OnClaim");
		Run(3);
		Assert.Equal(145, Coins);
	}

	[Fact]
	public void SettingsSaveSoundAndOfferNotificationsGuidesShareRateHomeAndQuit()
	{
		SkipTutorials();
		Start();
		Tap("OnSetting");
		GameObject settings = Popup("SettingPopup");
		Assert.True(Shows(settings, "otherSettings0") && !Shows(settings, "playSettings0"));
		Tap("OnSound");
		Tap("OnBGM");
		Assert.True(Said("sound: music stopped"));
		Progress(Root.packs.Length, 0);
		Tap("OnNoti");
		Assert.True(Said("push: all reminders removed"));
		Tap("OnNoti");
		Assert.True(Said("push: daily reminder registered"));
		Tap("OnAskFriends");
		Assert.True(Said("share: Check my"));
		Tap("OnRate");
		Assert.True(Said("store: open the store page"));

		Tap("OnHowToPlay");
		Tap("OnHowToPlay");
		Assert.Equal("HowToPlayPopup", Top);
		// The right arrow stays on for three steps and is off after the third, so the guide has
		// four pages.
		for(int i = 0; i < 3; i++)
		{
			Assert.True(Part<BoxCollider>(Popup("HowToPlayPopup"), "colliderRight").enabled);
			Tap("OnRight");
			Run(0.6f);
		}
		Assert.False(Part<BoxCollider>(Popup("HowToPlayPopup"), "colliderRight").enabled);
		Tap("OnClose");
		Tap("OnExtraWord");
		Assert.Equal("HowToExtraWordPopup", Top);
		Back();
		Back();
		Tap("OnClose");
		Assert.Equal("MainPopup", Top);

		Start();
		Tap("OnSetting");
		// Sound and music were turned off before the restart and are expected to stay off.
		Assert.False(Part<tk2dUIToggleButton>(Popup("SettingPopup"), "sound0").IsOn);
		Assert.False(Part<tk2dUIToggleButton>(Popup("SettingPopup"), "bgm0").IsOn);
		Tap("OnClose");
		Play(0, 1);
		Tap("OnSetting");
		Assert.True(Shows(Popup("SettingPopup"), "playSettings0"));
		Tap("OnHome");
		Run(1.2f);
		Assert.Equal("MainPopup", Top);
		Play(0, 1);
		QuitToLevelList();
		Assert.Equal("LevelPopup", Top);
	}

	[Fact]
	public void ThemeIsSavedAndRethemesLettersBoardAndLevelList()
	{
		SkipTutorials();
		Start();
		Play(0, 1);
		Tap("OnSetting");
		Tap("OnTheme");
		// The item "1" picks the theme, which is expected to be saved as THEME and give plates and
		// cells Choco sprites.
		Tap("ChangeTheme", "1");
		Assert.Equal(1, PlayerPrefs.GetInt("THEME"));
		Assert.All(Plates, p => Assert.Equal("Choco_plate", Part<tk2dSprite>(p.gameObject, "bg").spriteName));
		Assert.Equal("Choco_cell", Part<tk2dSprite>(Board().AnswerWordList[0].gameObject, "bg").spriteName);
		Tap("OnClose");
		Tap("OnQuit");
		Run(1.2f);
		Assert.Equal("Choco_level_clear", Part<tk2dSprite>(Levels[0].gameObject, "bg").spriteName);
		Tap("OnSetting");
		Tap("OnTheme");
		Tap("ChangeTheme", "2");
		// The open list is rethemed at once: level 1 shows cleared and level 2, the saved one,
		// open.
		Assert.Equal(new[] { "Mint_level_clear", "Mint_level_open" }, Levels.Select(w => Part<tk2dSprite>(w.gameObject, "bg").spriteName));
	}

	[Fact]
	public void StoreAsksBillingWhichAnswersUnpaidAndUnlocks()
	{
		Start();
		Tap("OnStore");
		Assert.Equal("StorePopup", Top);
		// Before StoreService.Paid is set, a purchase is expected to fail in the log, leave the
		// screen unlocked and the coins at 100.
		Tap("OnBuy", "coin_200");
		Assert.True(Said("StoreService.ProcessBuyItem fail coin_200"));
		Assert.False(Scene.IsLocked);
		Assert.Equal(100, Coins);
		Tap("OnClose");
		Assert.Equal("MainPopup", Top);
		Tap("OnStore");
		Back();
		Assert.Equal("MainPopup", Top);

		PriveLio.StoreService.Paid = true;
		Tap("OnStore");
		Tap("OnBuy", "coin_500");
		Run(2.5f);
		Assert.Equal(600, Coins);
		Assert.Equal("600", Text(Overlay, "textCoin"));
		Back();
		Assert.Equal("MainPopup", Top);
	}

	[Fact]
	public void RateDialogLeadsToTheStoreOrToFeedbackAndLogsTheAnswer()
	{
		SkipTutorials();
		Start();
		Play(1, 0);
		QuitToLevelList();
		Assert.Equal("RatePopup", Top);
		// Not really leads to the feedback panel, whose Sure opens the help page; Yes leads to the
		// rate panel, whose Sure opens the store.
		Tap("OnNotReally");
		Assert.True(Shows(Popup("RatePopup"), "feedback0"));
		Tap("OnSure");
		Assert.True(Said("open url: http://help.example/"));
		Assert.True(Shows(Popup("RatePopup"), "thanks0"));
		Tap("OnOK");
		Assert.Equal("LevelPopup", Top);

		Scene.ShowPopup("RatePopup", "Egg");
		Tap("OnYes");
		Assert.True(Said("analytics: Egg_RATE_POSITIVE"));
		Assert.True(Shows(Popup("RatePopup"), "rate0"));
		Tap("OnSure");
		Assert.True(Said("store: open the store page"));
		Assert.Equal(1, PlayerPrefs.GetInt(RatePopupHandler.OPEN_RATE));
	}

	[Fact]
	public void QuitDialogNamesTheBundleAndEndsTheGame()
	{
		Start();
		Back();
		Assert.Equal("QuitPopup", Top);
		// The quit title names the bundle the player is in: Apprentice at the start, Master once
		// every pack is marked cleared.
		Assert.Equal("Apprentice Patissier!", Text(Popup("QuitPopup"), "title"));
		Tap("OnStay");
		Assert.Equal("MainPopup", Top);
		Progress(Root.packs.Length, 0);
		Back();
		Assert.Equal("Master Patissier!", Text(Popup("QuitPopup"), "title"));
		Tap("OnQuit");
		Assert.True(EngineLoop.QuitRequested);
	}

	[Fact]
	public void OverlayButtonsLockWhenTheyMustAndTheThemeBadgeGoesOnceSeen()
	{
		Start();
		Assert.True(Shows(Overlay, "newBadge"));
		Tap("OnPlay");
		// OnStore comes one frame after OnPlay, while the screen is changing, and is expected to
		// be ignored; after 1.2 seconds the level's tutorial is on top.
		Tap("OnStore");
		Run(1.2f);
		Assert.False(Popup("StorePopup").activeSelf);
		Assert.Equal("TutorialPopup", Top);
		Assert.False(Shows(Overlay, "newBadge"));
		Tap("OnSetting");
		Assert.Equal("TutorialPopup", Top);
		Swipe("WHO", 2);
		Swipe("HOW", 0.8f);
		// OnStore 0.8 seconds after the last word is not expected to open the store; the clear
		// screen is up six seconds later.
		Tap("OnStore");
		Assert.NotEqual("StorePopup", Top);
		Run(6);
		Assert.Equal("ClearPopup", Top);
		Tap("OnSetting");
		Assert.Equal("SettingPopup", Top);
		Tap("OnTheme");
		Tap("OnClose");
		Tap("OnHome");
		Run(3);
		Assert.Equal("MainPopup", Top);
		Assert.False(Shows(Overlay, "newBadge"));
		Tap("OnPlay");
		Run(1.2f);
		QuitToLevelList();
		// The first level is tapped without Level's 1.2-second wait, so OnSetting comes one frame
		// later, during the change of screens, and must not open the settings.
		Levels[0].SendMessage("OnClick");
		Tap("OnSetting");
		Run(1.2f);
		Assert.False(Popup("SettingPopup").activeSelf);
	}
}
