/*
 * The rules the play tests rest on, related cases grouped.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
	/// <summary>
	/// Grading keeps state between calls, so the order matters: HEAR first grades WORD and then
	/// MULTIPLYRIGHT, and HARE first grades EXTRAWORD and then MULTIPLYRIGHT.
	/// </summary>
	[Fact]
	public void AnswerBoardGradesAnswersRepeatsExtrasBonusAndNothing()
	{
		SkipTutorials();
		Start();
		Play(3, 0);
		AnswerBoard board = Board();
		Assert.Equal(AnswerBoard.CHECK_WORD.WORD, board.CheckWord("HEAR"));
		Assert.Equal(AnswerBoard.CHECK_WORD.MULTIPLYRIGHT, board.CheckWord("HEAR"));
		Assert.Equal(AnswerBoard.CHECK_WORD.EXTRAWORD, board.CheckWord("HARE"));
		Assert.Equal(AnswerBoard.CHECK_WORD.MULTIPLYRIGHT, board.CheckWord("HARE"));
		Assert.Equal(AnswerBoard.CHECK_WORD.NOTHING, board.CheckWord("TEA"));
		Assert.Equal(AnswerBoard.CHECK_WORD.NOTHING, board.CheckWord("RHS"));
		Assert.Equal(AnswerBoard.CHECK_WORD.BONUS, board.CheckWord("SHE"));
	}

	[Fact]
	public void HintsFollowTheHintOrderPastFoundCellsAndStopWhenNoneIsLeft()
	{
		SkipTutorials();
		Start();
		Play(0, 1);
		// Coins are set to 400 here so the hints can be paid for; 38 then checks that 250 coins
		// remain.
		PlayOverlayHandler.OnUpdateCoin(400);
		Swipe("ART");
		// There are six taps but only five hint indices get recorded, so the last tap finds no
		// hint left.
		for(int i = 0; i < 6; i++)	Tap("OnHint");
		// The indices are not in ascending order, so this checks the level's hint order and not
		// the cell order.
		Assert.Equal(new[] { 0, 3, 7, 2, 11 }, Root.packs[0].levels[1].record.hintIndex);
		Assert.Equal("rAte| R a| T t", Cells());
		Assert.Equal(250, Coins);
	}

	[Fact]
	public void FoundWordsAreSavedAndRestoredOnlyForTheCurrentLevel()
	{
		SkipTutorials();
		Start();
		Play(0, 1);
		Swipe("ART");
		// ART is found, the level is left, and the player comes back through the level list; the
		// saved-word list must then hold ART alone even after WHO is swiped.
		QuitToLevelList();
		Level(1);
		Assert.Equal("  _|___|  _", Cells());
		Swipe("WHO");
		Assert.Equal(new[] { "ART" }, Root.gameData.record.saveWord);
	}

	[Fact]
	public void ReplayedLevelsKeepProgressAndPayNoPackRewardAgain()
	{
		SkipTutorials();
		// This is set before Start so that the value is already in place when the game starts.
		PlayerPrefs.SetInt(RatePopupHandler.OPEN_RATE, 1);
		Start();
		Play(1, 0);
		QuitToLevelList();
		Back();
		Run(1);
		Pack(0);
		Level(1);
		Swipe("WHO");
		Swipe("HOW", 6);
		Assert.Equal("ClearPopup", Top);
		// Level 1 is cleared once here and again at 74, and the second clear goes on with OnNext.
		Assert.True(Shows(Popup("ClearPopup"), "levelClearObj0"));
		Back();
		Run(1);
		Assert.Equal("LevelPopup", Top);
		Level(1);
		Swipe("WHO");
		Swipe("HOW", 6);
		Tap("OnNext");
		Run(2.5f);
		Assert.Equal("Sugar - 2", Text(Popup("PlayPopup"), "title"));

		Swipe("RATE");
		Swipe("ART");
		Swipe("EAT", 8);
		Assert.Equal("ClearPopup", Top);
		// This clear shows the level-clear part but not the pack-clear part; the coin and index
		// checks after it pin the stored progress.
		Assert.False(Shows(Popup("ClearPopup"), "packClearObj0"));
		Assert.True(Shows(Popup("ClearPopup"), "levelClearObj0"));
		Back();
		Run(1);
		Assert.Equal("LevelPopup", Top);
		Assert.Equal(100, Coins);
		Assert.Equal(1, Root.gameData.record.currentPackIndex);
		Assert.Equal(0, Root.gameData.record.currentLevelIndex);
	}

	[Fact]
	public void CookieJarGoalsFollowTheTableAndTheRewardStaysAtItsLastEntry()
	{
		Start();
		var record = Root.gameData.record;
		// Each tuple is (words found, rewards claimed, expected eligibility), taken one word below
		// and exactly at a goal: with no claims, 4 words gives false and 5 gives true.
		foreach(var (total, claims, can) in new[] { (4, 0, false), (5, 0, true), (9, 1, false), (10, 1, true), (779, 23, false), (780, 23, true) })
		{
			record.totalCookieJarCount = total;
			record.cookieJarRewardCount = claims;
			Assert.True(can == ExtraWordPopupHandler.CanGetCookieJarReward(), total + " words, " + claims + " claims");
		}
		// The last tuple leaves 780 words and 23 claims in the record, and saving it lets the play
		// popup below show a full jar.
		Root.gameData.SaveContext();

		SkipTutorials();
		Play(0, 1);
		Assert.Equal("cookiejar_full", Part<tk2dSprite>(Popup("PlayPopup"), "jar").spriteName);
		Tap("OnCookiejar");
		Assert.Equal("x45", Text(Popup("ExtraWordPopup"), "count"));
		Assert.Equal("60/60", Text(Popup("ExtraWordPopup"), "findCount"));
		Tap("OnClaim");
		Run(2.5f);
		// The claim adds 45 coins, the amount the x45 label showed, and raises the claim count
		// from 23 to 24.
		Assert.Equal(145, Coins);
		Assert.Equal(24, record.cookieJarRewardCount);
	}

	[Fact]
	public void DailyRewardPaysSeventyOnTheSeventhDayAndThenStops()
	{
		// A count of 6 and a past date make this Start offer the reward; at 131 the date is put
		// back into the past, and only the count remains to keep the popup away.
		PlayerPrefs.SetInt("REWARD_COUNT", 6);
		PlayerPrefs.SetString("REWARD_TODAY", "2000-01-01");
		Start();
		Assert.Equal("DailyRewardPopup", Top);
		Tap("OnClaim");
		Run(3);
		Assert.Equal(170, Coins);

		PlayerPrefs.SetString("REWARD_TODAY", "2000-01-01");
		Start();
		Assert.Equal("MainPopup", Top);
	}

	[Fact]
	public void CoinLabelShowsZeroAndThousandsAndNeverGrowsAboveOne()
	{
		Start();
		TMPro.TextMeshPro label = Part<TMPro.TextMeshPro>(Overlay, "textCoin");
		// A negative amount shows as 0 at full scale, and the Start after it checks that the value
		// is kept.
		PlayOverlayHandler.OnUpdateCoin(-100);
		Assert.Equal("0", label.text);
		Assert.Equal(1f, label.transform.localScale.x);
		Start();
		label = Part<TMPro.TextMeshPro>(Overlay, "textCoin");
		Assert.Equal("0", label.text);
		Assert.Equal(1f, label.transform.localScale.x);

		PlayOverlayHandler.OnUpdateCoin(1234);
		Assert.Equal("1,234", label.text);
		float scale = label.transform.localScale.x;
		// "1,234" shrinks the label below full scale, and after a restart the same scale must come
		// back, checked to four decimal places.
		Assert.InRange(scale, 0.1f, 0.99f);
		Start();
		label = Part<TMPro.TextMeshPro>(Overlay, "textCoin");
		Assert.Equal("1,234", label.text);
		Assert.Equal(scale, label.transform.localScale.x, 4);
	}

	[Fact]
	public void PraiseComesForThreeRightInARowButNotForARightWordAfterFourWrong()
	{
		SkipTutorials();
		Start();
		Play(3, 0);
		// The four wrong swipes come first, and then the run of three right words (SHARE, HEAR,
		// EAR) earns praise only on the third.
		for(int i = 0; i < 4; i++)	Swipe("RH", 0.2f);
		Swipe("SHARE");
		Assert.False(Praised);
		Swipe("HEAR");
		Swipe("EAR");
		Assert.True(Praised);
	}

	[Fact]
	public void ButterflyStartsOnAFreeCellWhenTheWordItStartsOnIsShownFromTheStart()
	{
		Start();
		// These are set before Play so the level loads with them; Assert.Single also requires that
		// exactly one special word exists.
		Root.packs[2].levels[0].visibleanswers = "3,10,17";
		Root.packs[2].levels[0].visiblewords = new[] { "ONE" };
		Play(2, 0);
		Assert.False(Assert.Single(Board().AnswerWordList, w => w.IsSpecialWord).IsShow);
	}

	[Fact]
	public void TutorialMaskCoversTheWordsItHighlights()
	{
		Start();
		Play(0, 0);
		AssertMaskCovers(3, 4, 5);
		Swipe("WHO", 2);
		AssertMaskCovers(2, 5, 8);
	}

	/// <summary>
	/// Each listed cell's render bounds must lie inside the mask on both axes; the mask must also
	/// be less than four times the first cell's size, so a mask that covers everything fails.
	/// </summary>
	void AssertMaskCovers(params int[] cells)
	{
		Bounds mask = Part<tk2dUIMask>(Popup("TutorialPopup"), "rectMask").bounds;
		foreach(int i in cells)
		{
			Bounds cell = Scene.GetRenderBound(Board().AnswerWordList[i].gameObject);
			Assert.True(mask.min.x <= cell.min.x && mask.min.y <= cell.min.y && mask.max.x >= cell.max.x && mask.max.y >= cell.max.y, "cell " + i);
		}
		Bounds first = Scene.GetRenderBound(Board().AnswerWordList[cells[0]].gameObject);
		Assert.True(mask.size.x < first.size.x * 4 && mask.size.y < first.size.y * 4);
	}
}
