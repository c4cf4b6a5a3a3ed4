/*
 * Builds and drives a crossword-style answer board for one level. SetInfo lays out a width×height
 * grid of pooled AnswerWord cells and fills in their letters from the level's index strings. It
 * groups the cells of each answer into answerIndexLists, builds a hint order and starts a
 * coroutine that pulses hinted cells. CheckWord takes each guessed word and reveals a matched
 * answer through ShowWord, which also collects or moves the special marker (the butterfly).
 * answers and answerIndexLists are parallel by index, with the bonus word last when present.
 * SetInfo must run before the other methods, and Release returns the cells to the pool and stops
 * the coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Data;
using System;

public class AnswerBoard : BMRecycler
{
    /// <summary>
    /// Result of CheckWord: MULTIPLYRIGHT means the word was already found, as an answer or as an
    /// extra word; BONUS means the bonus word, which is always the last entry of answers.
    /// </summary>
    public enum CHECK_WORD
    {
        MULTIPLYRIGHT = 0,
        WORD,
        EXTRAWORD,
        BONUS,
        NOTHING,
    }

    /// <summary>
    /// One list per answer, holding its cells in letter order; entry i matches answers[i]. A cell
    /// where two words cross appears in both lists.
    /// </summary>
    private List<List<AnswerWord>> answerIndexLists = new List<List<AnswerWord>>();
    /// <summary>
    /// Every grid cell in row-major order, so a cell's index is y * width + x; the indices in the
    /// level's answer strings point into this list.
    /// </summary>
    private List<AnswerWord> answerWordList = new List<AnswerWord>();
    private List<string> answers = new List<string>();
    private List<string> doneAnswers = new List<string>();
    /// <summary>
    /// Holds the same list object as the level record's extraWords, so words added here are added
    /// to the record too.
    /// </summary>
    private List<string> doneExtraWords;
    /// <summary>
    /// Indices into answerWordList in the order hints are given; curHintOrder is the cursor into
    /// this list.
    /// </summary>
    private List<int> hintOrderList = new List<int>();
    /// <summary>
    /// Same list object as the record's hintIndex; ShowHintWord appends each cell index it reveals
    /// as a hint.
    /// </summary>
    private List<int> hintIndex;

    private bool isSpecialLevel = false;
    private bool hasBonusWord = false;
    /// <summary>
    /// Word index and letter position of the special marker; a position of -1 makes MoveSpecial
    /// start from letter 0.
    /// </summary>
    private int curSpecialWordIndex = -1;
    private int curSpecialWordPositionIndex = -1;
    private int curHintOrder = 0;
    /// <summary>
    /// Raised and lowered through OnAnimationCount; GetBoardState reports ANIMATION while it is
    /// above zero.
    /// </summary>
    private int animationCount = 0;
    private AnswerWord curSpecialWord;

    private bool isDoneHintAnimation = false;
    /// <summary>
    /// Seconds left until CoHintAnimation pulses the hinted cells again.
    /// </summary>
    private float hintAnimationTime = 5;

    /*** event action ***/
    public Action<int> OnUpdateSpecialCount;

    /*** properties ***/
    public List<AnswerWord> AnswerWordList { get { return this.answerWordList; } }
    public List<int> HintIndex { get { return this.hintIndex; } }
    /**
     * @brief : 스페셜 레벨인지
     */
    public bool IsSpecialLevel { get { return this.isSpecialLevel; } }
    public bool HasBonusWord { get { return this.hasBonusWord; } }

    /*** public Functions ***/

    public void SetInfo(Level _data)
    {
        // A level that was already cleared is never played as special, whatever the level data
        // says.
        this.isSpecialLevel = _data.isSpecialLevel;
        if(_data.record.isClear)
        {
            this.isSpecialLevel = false;
        }

        // Both record lists are created and saved before this object keeps references to them, so
        // later additions go into lists the record owns.
        if(_data.record.extraWords == null)
        {
            _data.record.extraWords = new List<string>();
            _data.SaveContext();
        }
        if(_data.record.hintIndex == null)
        {
            _data.record.hintIndex = new List<int>();
            _data.SaveContext();
        }

        this.doneExtraWords = _data.record.extraWords;
        this.hintIndex = _data.record.hintIndex;
        
        this.animationCount = 0;

        /* Setting Word Array from Levelinfo */

        this.answers.Clear();
        // answers keeps the level's word order, because group i of the answers string and entry i
        // of answerIndexLists both belong to words[i].
        this.answers.AddRange(_data.words);
        this.doneAnswers.Clear();


        /* Word's Background set */
        this.answerWordList.Clear();
        this.hintOrderList.Clear();
        
        GameObject item = null;
        AnswerWord word = null;

        // Every cell of the grid is created, including cells that never get a letter. For example,
        // with width 5, count 7 gives xIndex 2 and yIndex 1.
        for (int count = 0; count < _data.width * _data.height; ++count)
        {
            item = BMPool.GetItem("AnswerWord", this.transform);

            int xIndex = count % _data.width;
            int yIndex = count / _data.width;
            if (null != item)
            {
                item.name = count.ToString();
                word = item.GetComponent<AnswerWord>();

                // Cells are 3.315 units apart and centered on the board. Width/2 is integer
                // division, so an even width needs the half-cell shift. Width 4 gives x 0 at
                // -4.9725 and x 3 at +4.9725, while width 3 gives -3.315, 0 and +3.315.
                float posX = (xIndex - (_data.width / 2)) * 3.315f;
                // Y is negated so that rows run downward, and an even height shifts the rows down
                // by half a cell to center them.
                float posY = -(yIndex - (_data.height / 2)) * 3.315f;

                if(_data.width % 2 == 0)
                {
                    posX += 3.315f * 0.5f;
                }
                if(_data.height % 2 == 0)
                {
                    posY -= 3.315f * 0.5f;
                }

                item.transform.localPosition = new Vector3(posX, posY, -1.0f);
                item.transform.localScale = Vector3.one;
                item.transform.eulerAngles = Vector3.zero;
            }

            if (null != word)
            {
                // The static callbacks are set only when they are empty, so they stay bound to the
                // first board until Release clears them.
                if(null == AnswerWord.OnAnimation)
                {
                    AnswerWord.OnAnimation = this.OnAnimationCount;
                }
                if(null == AnswerWord.UpdateHintAnimationTime)
                {
                    AnswerWord.UpdateHintAnimationTime = this.HintAnimationTime;
                }
                
                // Clears the cell's letter; cells that never receive a letter stay empty and are
                // skipped by ChangeTheme.
                word.SetInfo(null);
                this.answerWordList.Add(word);
            }
        }

        // Groups are split by '/' and the cell indices within a group by ','. The j-th index of
        // group i gets letter j of visiblewords[i] and is shown at once. For example, "3,4/9" with
        // visiblewords {"AB","C"} sets cell 3 to A, cell 4 to B and cell 9 to C. These cells are
        // not added to answerIndexLists.
        if (!string.IsNullOrEmpty(_data.visibleanswers))
        {
            string[] visibleAnswersTemp = _data.visibleanswers.Split('/');
            for (int i = 0; i < visibleAnswersTemp.Length; ++i)
            {
                string[] visibleAnswerTemp = visibleAnswersTemp[i].Split(',');
                for (int j = 0; j < visibleAnswerTemp.Length; ++j)
                {
                    int idx = int.Parse(visibleAnswerTemp[j]);
                    this.answerWordList[idx].SetInfo(_data.visiblewords[i][j].ToString());
                    this.answerWordList[idx].ShowWord(true);
                }
            }
        }

        /* Words Link set */
        for(int i = 0; i < this.answerIndexLists.Count; i++)
        {
            this.answerIndexLists[i].Clear();
        }
        this.answerIndexLists.Clear();

        List<AnswerWord> tempAnswerIndexList = null;
        // Same format as visibleanswers. Group i pairs with words[i], so with "0,1,2/2,7,12" and
        // words {"CAT","TOP"}, cell 2 gets T from both words and ends up in both lists.
        string[] answersTemp = _data.answers.Split('/');
        for(int i = 0; i < answersTemp.Length; ++i)
        {
            string[] answerTemp = answersTemp[i].Split(',');
            tempAnswerIndexList = new List<AnswerWord>();
            for(int j = 0; j < answerTemp.Length; ++j)
            {
                int idx = int.Parse(answerTemp[j]);
                this.answerWordList[idx].SetInfo(_data.words[i][j].ToString());
                tempAnswerIndexList.Add(this.answerWordList[idx]);
            }
            
            this.answerIndexLists.Add(tempAnswerIndexList);
        }

        /* Set Bonus Word */
        if (_data.bonus != null)
        {
            this.hasBonusWord = true;
            string bonusWord = _data.bonus[0];
            string[] bonusWordIndices = _data.bonus[1].Split(',');
            string[] bonusWordLinks = _data.bonus[2].Split(',');

            this.answers.Add(bonusWord);
            tempAnswerIndexList = new List<AnswerWord>();

            for (int i = 0; i < bonusWord.Length; ++i)
            {
                int myIdx = int.Parse(bonusWordIndices[i]);
                int linkIdx = int.Parse(bonusWordLinks[i]);

                this.answerWordList[myIdx].SetInfo(bonusWord[i].ToString());
                // Each bonus cell is linked both ways to another cell. FindNotFindWord and
                // FindNextSpecialPosition skip a hidden cell whose linked cell is already shown.
                this.answerWordList[myIdx].SetLinkWord(this.answerWordList[linkIdx], true);
                this.answerWordList[linkIdx].SetLinkWord(this.answerWordList[myIdx], false);
                tempAnswerIndexList.Add(this.answerWordList[myIdx]);
            }

            this.answerIndexLists.Add(tempAnswerIndexList);
        }

        /* Special Level set - butterfly */
        this.curSpecialWord = null;
        if(this.isSpecialLevel)
        {
            // Picks a random word for the marker; a position of -1 makes MoveSpecial search that
            // word from its first letter.
            this.curSpecialWordIndex = UnityEngine.Random.Range(0, this.answerIndexLists.Count);
            this.curSpecialWordPositionIndex = -1;

            if(TutorialPopupHandler.IsTutorial && TutorialPopupHandler.TutorialName.Equals("Tutorial_3"))
            {
                this.curSpecialWordIndex = 3;
            }

            this.MoveSpecial();
        }


        /* Make Hint Order */
        this.MakeHintOrderList();
        /* Start hint Animation coroutine */

        this.isDoneHintAnimation = false;
        // Resets the countdown and keeps the enumerator so that Release can stop this coroutine.
        this.HintAnimationTime();
        this.hintCoroutine = CoHintAnimation();
        this.StartCoroutine(this.hintCoroutine);
    }

    /**
     * @brief : 현재 셋팅된 정보로 board background 랜덤 결정
     */
    public void ChangeTheme()
    {
        // Only cells that received a letter change theme; empty grid cells are left as they are.
        for(int i = 0; i < this.answerWordList.Count; ++i)
        {
            if (string.IsNullOrEmpty(this.answerWordList[i].Word))
            {
                continue;
            }

            this.answerWordList[i].ChangeTheme();
        }
    }
    
    /**
     * @brief : 완성된 단어인지 확인한다.
     */
    public bool IsDoneWord(string word)
    {
        // Checks only answers solved in this session or restored by LoadLevel, not extra words.
        return this.doneAnswers.Contains(word);
    }

    /// <summary>
    /// Reveals every answer cell with the cleared background and removes the marker. Cells set only
    /// through visibleanswers are not in answerIndexLists and are not touched.
    /// </summary>
    public void ShowAll()
    {
        for (int i = 0; i < this.answerIndexLists.Count; ++i)
        {
            for (int j = 0; j < this.answerIndexLists[i].Count; ++j)
            {
                this.answerIndexLists[i][j].SetClearBg(true);
                this.answerIndexLists[i][j].ShowWord(false);
                this.answerIndexLists[i][j].SetSpecial(false);
            }
        }
    }

    public void FadeOut(float duration = 0.5f)
    {
        for (int i = 0; i < this.answerIndexLists.Count; ++i)
        {
            for (int j = 0; j < this.answerIndexLists[i].Count; ++j)
            {
                // Cells that are still playing an animation are skipped so that the fade does not
                // interrupt them.
                if (this.answerIndexLists[i][j].PlayingAnimation)
                {
                    continue;
                }

                this.answerIndexLists[i][j].FadeOut(duration);
            }
        }
    }

    public void FadeIn(float duration = 0.5f)
    {
        for (int i = 0; i < this.answerIndexLists.Count; ++i)
        {
            for (int j = 0; j < this.answerIndexLists[i].Count; ++j)
            {
                // Same skip as in FadeOut, so animating cells keep their current alpha.
                if (this.answerIndexLists[i][j].PlayingAnimation)
                {
                    continue;
                }

                this.answerIndexLists[i][j].FadeIn(duration);
            }
        }
    }


    /**
     * @brief : 입력받은 단어가 완성된 단어가 아니라면, Word Check
     */
    public CHECK_WORD CheckWord(string word)
    {
        // The checks run in this order: already solved, already found as an extra word, a board
        // answer, then a vocabulary extra word.
        if(this.doneAnswers.Contains(word))
        {
            return CHECK_WORD.MULTIPLYRIGHT;
        }
        
        if (this.doneExtraWords.Contains(word))
        {
            return CHECK_WORD.MULTIPLYRIGHT;
        }

        if (this.answers.Contains(word))
        {
            // The word is added before ShowWord runs, so ShowWord's last-word test already counts
            // it.
            this.doneAnswers.Add(word);
            int index = this.answers.IndexOf(word);

            this.ShowWord(index);
            this.FindPushHintWord();

            // Only the bonus word sits at the last index when hasBonusWord is set, so this index
            // identifies it.
            if(this.hasBonusWord && (index == this.answers.Count - 1))
            {
                return CHECK_WORD.BONUS;
            }

            return CHECK_WORD.WORD;
        }
        
        if (Vocabulary.Instance.IsExtraWord(word))
        {
            // Because doneExtraWords is the record's list, this also updates the record.
            this.doneExtraWords.Add(word);
            return CHECK_WORD.EXTRAWORD;
        }

        return CHECK_WORD.NOTHING;
    }
    
    public bool IsFinish()
    {
        // The break leaves only the inner loop, but the result is already false at that point.
        // With no answer lists the method returns true.
        bool isFinish = true;

        for (int i = 0; i < this.answerIndexLists.Count; ++i)
        {
            for (int j = 0; j < this.answerIndexLists[i].Count; ++j)
            {
                if (false == this.answerIndexLists[i][j].IsShow)
                {
                    isFinish = false;
                    break;
                }
            }
        }

        return isFinish;
    }

    public GameManager.GAME_STATE GetBoardState()
    {
        // A running animation takes priority, so the board reports ANIMATION even when every cell
        // is shown.
        if(0 < this.animationCount)
        {
            return GameManager.GAME_STATE.ANIMATION;
        }

        for(int i = 0; i < this.answerIndexLists.Count; ++i)
        {
            for(int j = 0; j < this.answerIndexLists[i].Count; ++j)
            {
                if(false == this.answerIndexLists[i][j].IsShow)
                {
                    return GameManager.GAME_STATE.PLAY;
                }
            }
        }

        return GameManager.GAME_STATE.CLEAR;
    }

    /// <summary>
    /// Gives the next hint without adding the cell to hintIndex. The cursor stays on the hinted
    /// cell, and a later call steps past it only once that cell reports IsShow or IsShowHint.
    /// </summary>
    public bool LoadHintWord(bool animation = true)
    {
        if(this.curHintOrder >= this.hintOrderList.Count)
        {
            return false;
        }
        
        int index = this.hintOrderList[this.curHintOrder];

        AnswerWord word = this.answerWordList[index];

        // Cells that are already shown or already hinted are skipped. The method returns false
        // once the order runs out.
        while (word.IsShow || word.IsShowHint)
        {
            ++this.curHintOrder;
            
            if(this.curHintOrder >= this.hintOrderList.Count)
            {
                //hint all clear
                return false;
            }
            
            index = this.hintOrderList[this.curHintOrder];
            word = this.answerWordList[index];
        }

        word.ShowHint(animation);
        return true;
    }

    public bool ShowHintWord(bool animation = true)
    {
        if(this.curHintOrder >= this.hintOrderList.Count)
        {
            return false;
        }

        int index = this.hintOrderList[this.curHintOrder];

        AnswerWord word = this.answerWordList[index];

        while (word.IsShow || word.IsShowHint)
        {
            ++this.curHintOrder;
            if (this.curHintOrder >= this.hintOrderList.Count ) {
                //hint all clear
                return false;
            }
            
            index = this.hintOrderList[this.curHintOrder];
            word = this.answerWordList[index];
        }

        // Records the hinted cell in the persisted hintIndex list without adding duplicates.
        if(false == this.hintIndex.Contains(index))
        {
            this.hintIndex.Add(index);
        }

        word.ShowHint(animation);
        return true;
    }

    #region Save and Load Function

    /// <summary>
    /// Overwrites gameData's record.saveWord with the answers solved so far. This is the global
    /// game record, not the Level passed to SetInfo.
    /// </summary>
    public void SaveLevel()
    {
        if(DataContainer<Root>.Data.gameData.record.saveWord == null)
        {
            DataContainer<Root>.Data.gameData.record.saveWord = new List<string>();
        }

        DataContainer<Root>.Data.gameData.record.saveWord.Clear();
        DataContainer<Root>.Data.gameData.record.saveWord.AddRange(this.doneAnswers.ToArray());

        DataContainer<Root>.Data.gameData.SaveContext();
    }

    public void LoadLevel()
    {
        if(DataContainer<Root>.Data.gameData.record.saveWord != null)
        {
            int idx = -1;
            for(int i = 0; i < DataContainer<Root>.Data.gameData.record.saveWord.Count; ++i)
            {
                // Saved words that are no longer among this level's answers give -1 and are not
                // shown, although they are still added to doneAnswers below.
                idx = this.answers.IndexOf(DataContainer<Root>.Data.gameData.record.saveWord[i]);
                if (0 <= idx)
                {
                    for (int j = 0; j < this.answerIndexLists[idx].Count; ++j)
                    {
                        this.answerIndexLists[idx][j].LoadLevelShowWord();
                    }
                }
            }

            this.doneAnswers.AddRange(DataContainer<Root>.Data.gameData.record.saveWord.ToArray());
            // Moves the marker afterwards so that it leaves any cell just revealed.
            this.MoveSpecial();
        }
    }

    #endregion

    #region Public Hint Related Function
    /**
     * @brief : push hint용 데이터 save
     */
    public void FindPushHintWord()
    {
        // Stores the shortest unsolved answer, including the bonus word, taking the first one on a
        // tie because the comparison is strict. For example, with SEA, TO and AT left it stores
        // TO; with nothing left it stores an empty string.
        string saveKey = "PUSH_HINT";

        string findWord = string.Empty;
        for(int i = 0; i < this.answers.Count; ++i)
        {
            if(this.doneAnswers.Contains(this.answers[i]))
            {
                continue;
            }

            if(string.IsNullOrEmpty(findWord))
            {
                findWord = this.answers[i];
            }
            else if(findWord.Length > this.answers[i].Length)
            {
                findWord = this.answers[i];
            }
        }


        PlayerPrefs.SetString(saveKey, findWord);
        PlayerPrefs.Save();
    }

    public void RemoveWrongExtraWord()
    {
        // The loop runs backwards so that RemoveAt does not shift entries that have not been
        // checked yet.
        for (int i = this.doneExtraWords.Count - 1; i >= 0; --i)
        {
            if (false == Vocabulary.Instance.IsExtraWord(this.doneExtraWords[i]))
            {
                this.doneExtraWords.RemoveAt(i);
            }
        }
    }
    #endregion

	#region Private Hint Related Function
    /**
     * @brief : hint 보여줄 순서 결정
     */
    private void MakeHintOrderList()
    {
        // The bonus word is left out of the sort and its cells are appended at the end.
        this.curHintOrder = 0;

        List<string> compareAllWords = new List<string>();
        compareAllWords.AddRange(this.answers.ToArray());
        if(this.hasBonusWord)
        {
            compareAllWords.RemoveAt(compareAllWords.Count - 1);
        }

        // Sorts by length, then by character code at the first difference. For example, TEA, AT
        // and SEA become AT, SEA and TEA.
        compareAllWords.Sort(
            delegate(string c1, string c2)
            {
                if (c1.Length > c2.Length)
                {
                    return 1;
                }
                
                if (c1.Length < c2.Length)
                {
                    return -1;
                }
                
                if (c1.Length == c2.Length)
                {
                    for(int i = 0; i < c1.Length; ++i)
                    {
                        if(false == c1[i].Equals(c2[i]))
                        {
                            if(c1[i] > c2[i])
                            {
                                return 1;
                            }
                            else
                            {
                                return -1;
                            }
                        }
                    }
                }

                return 0;
            }
        );

        List<int> crossWords = new List<int>();
        // First collects words whose first cell lies in no other word's list, in sorted order.
        // IndexOf takes the first match, so repeated words map to one index.
        for(int i = 0; i < compareAllWords.Count; ++i)
        {
            int index = this.answers.IndexOf(compareAllWords[i]);
            bool isCrossWord = false;

            for (int j = 0; j < this.answerIndexLists.Count; ++j)
            {
                if (index == j)
                {
                    continue;
                }

                if (this.answerIndexLists[j].Contains(this.answerIndexLists[index][0]))
                {
                    isCrossWord = true;
                    break;
                }
            }

            if (false == isCrossWord)
            {
                crossWords.Add(index);
            }
        }

        // Then appends every remaining word, so crossWords ends up holding every non-bonus word.
        for (int i = 0; i < compareAllWords.Count; ++i)
        {
            int index = this.answers.IndexOf(compareAllWords[i]);
            if (false == crossWords.Contains(index))
            {
                crossWords.Add(index);
            }
        }

        //가로, 세로, 가로, 세로 순으로 글자만 넣어줌
        int maxLength = 0;
        for(int i = 0; i < this.answerIndexLists.Count; ++i)
        {
            maxLength = maxLength < this.answerIndexLists[i].Count ? this.answerIndexLists[i].Count : maxLength;
        }

        // Interleaves by letter position: position 0 of each word in crossWords order, then
        // position 1, and so on, skipping cells already listed. Words with cells {0,1,2} and {5,6}
        // give the order 0,5,1,6,2.
        for(int i = 0; i < maxLength; ++i)
        {
            for(int j = 0; j < crossWords.Count; ++j)
            {
                int wordIdx = crossWords[j];
                if(this.answerIndexLists[wordIdx].Count <= i)
                {
                    continue;
                }

                int answerIdx = this.answerWordList.IndexOf(this.answerIndexLists[wordIdx][i]);
                if(false == this.hintOrderList.Contains(answerIdx))
                {
                    this.hintOrderList.Add(answerIdx);
                }
            }
        }

        // Bonus cells come last so that hints reach them only after every regular cell.
        if(this.hasBonusWord)
        {
            List<AnswerWord> bonusWord = this.answerIndexLists[this.answerIndexLists.Count - 1];
            
            for (int i = 0; i < bonusWord.Count; ++i)
            {
                int answerIdx = this.answerWordList.IndexOf(bonusWord[i]);
                if (false == this.hintOrderList.Contains(answerIdx))
                {
                    this.hintOrderList.Add(answerIdx);
                }
            }
        }
    }
    #endregion

    #region Special Level Coin Related Function

    private void GetSpecialCoin()
    {
        if(false == this.isSpecialLevel)
        {
            return;
        }

        // With no marker on the board this only places one and awards no coin.
        if(null == this.curSpecialWord)
        {
            this.RandomMoveSpecial();
            return;
        }

        // The screen position is read before the cell is cleared, because it is the start of the
        // coin animation.
        Vector3 startPos = Scene.PopupCamera.WorldToScreenPoint(this.curSpecialWord.MyTransform.position);

        this.curSpecialWord.SetSpecial(false);
        this.curSpecialWord = null;

        // Holds the board in ANIMATION until the coin callback runs. The callback adds 5 coins,
        // moves the marker to a new cell and releases the hold.
        this.OnAnimationCount(1);
        PlayOverlayHandler.CoinAnimation(startPos,
            () =>
        {
            PlayOverlayHandler.OnUpdateCoin(5, "ButterFly");
            this.RandomMoveSpecial();
            this.OnAnimationCount(-1);
        }, 1);
    }

    #endregion

    #region Private Common Function
    /**
     * @brief : 스페셜 레벨에서 show 하지 않은 단어중 랜덤으로 스페셜을 움직인다.
     */
    private void RandomMoveSpecial()
    {
        if(false == this.isSpecialLevel)
        {
            return;
        }

        // Cells that sit where words cross appear once per word in this list, so they are more
        // likely to be picked.
        List<AnswerWord> notfindList = this.FindNotFindWord();
        if(0 >= notfindList.Count)
        {
            // With no candidates left the marker is only hidden; curSpecialWord still points at
            // its old cell.
            if(null != this.curSpecialWord)
            {
                this.curSpecialWord.SetSpecial(false);
            }
            return;
        }

        int randNum = UnityEngine.Random.Range(0, notfindList.Count);
        
        // The first word containing the picked cell becomes the marker's word, which is the lower
        // index for a crossing cell.
        for(int i = 0; i < this.answerIndexLists.Count; ++i)
        {
            if(this.answerIndexLists[i].Contains(notfindList[randNum]))
            {
                this.curSpecialWordIndex = i;
                this.curSpecialWordPositionIndex = this.answerIndexLists[i].IndexOf(notfindList[randNum]);
                break;
            }
        }
        
        // When a marker exists it flies to the new cell. curSpecialWord is updated only in the
        // completion callback, so it keeps the old cell until the animation ends.
        if (null != this.curSpecialWord)
        {
            Vector3 endPos = this.answerIndexLists[this.curSpecialWordIndex][this.curSpecialWordPositionIndex].MyTransform.position;
            if(this.answerIndexLists[this.curSpecialWordIndex][this.curSpecialWordPositionIndex].IsShowHint)
            {
                // A hinted cell gets a small offset on the marker's target position.
                endPos.x += 0.35f;
                endPos.y += 0.3f;
            }

            this.curSpecialWord.ButterFlyMoveAnimation(endPos,
                () =>
                {
                    this.answerIndexLists[this.curSpecialWordIndex][this.curSpecialWordPositionIndex].SetSpecial(true);
                    this.curSpecialWord = this.answerIndexLists[this.curSpecialWordIndex][this.curSpecialWordPositionIndex];
                }
            );
        }
        else
        {
            this.answerIndexLists[this.curSpecialWordIndex][this.curSpecialWordPositionIndex].SetSpecial(true);
            this.curSpecialWord = this.answerIndexLists[this.curSpecialWordIndex][this.curSpecialWordPositionIndex];
        }
    }
    
    /**
     * @brief : 스페셜 레벨에서 show 하지 않은 단어중 randomIndex를 따라 차례로 스페셜을 움직인다.
     */
    private void MoveSpecial()
    {
        if(false == this.isSpecialLevel)
        {
            return;
        }

        // Tries the next unsolved cell along the current word first. If there is none, it tries
        // the word that crosses at the current cell, if there is one yet, then falls back to a
        // random cell.
        int specialIdx = FindNextSpecialPosition(this.curSpecialWordIndex, this.curSpecialWordPositionIndex + 1);
        // The crossing word is searched only when the current position is a real cell, which is
        // not the case right after SetInfo's -1.
        if(specialIdx < 0 && 0 <= this.curSpecialWordPositionIndex)
        {
            for(int i = 0; i < this.answerIndexLists.Count; ++i)
            {
                if(this.answerIndexLists[i].Contains(this.answerIndexLists[this.curSpecialWordIndex][this.curSpecialWordPositionIndex]) &&
                    i != this.curSpecialWordIndex)
                {
                    // Searches the crossing word from the letter after the shared cell.
                    int idx = this.answerIndexLists[i].IndexOf(this.answerIndexLists[this.curSpecialWordIndex][this.curSpecialWordPositionIndex]) + 1;
                    specialIdx = FindNextSpecialPosition(i, idx);
                    if(specialIdx >=0)
                    {
                        this.curSpecialWordIndex = i;
                        break;
                    }
                }
            }
        }
        
        // When neither the current word nor a crossing word has a usable cell, a random unsolved
        // cell is chosen instead.
        if(specialIdx < 0)
        {
            this.RandomMoveSpecial();
            return;
        }

        this.curSpecialWordPositionIndex = specialIdx;

        if(null != this.curSpecialWord)
        {
            Vector3 endPos = this.answerIndexLists[this.curSpecialWordIndex][this.curSpecialWordPositionIndex].MyTransform.position;
            if(this.answerIndexLists[this.curSpecialWordIndex][this.curSpecialWordPositionIndex].IsShowHint)
            {
                endPos.x += 0.35f;
                endPos.y += 0.3f;
            }

            this.curSpecialWord.ButterFlyMoveAnimation(endPos,
                () => 
                {
                    this.answerIndexLists[this.curSpecialWordIndex][this.curSpecialWordPositionIndex].SetSpecial(true);
                    this.curSpecialWord = this.answerIndexLists[this.curSpecialWordIndex][this.curSpecialWordPositionIndex];
                }
            );
        }
        else
        {
            this.answerIndexLists[this.curSpecialWordIndex][this.curSpecialWordPositionIndex].SetSpecial(true);
            this.curSpecialWord = this.answerIndexLists[this.curSpecialWordIndex][this.curSpecialWordPositionIndex];
        }
    }

    /// <summary>
    /// Returns hidden answer cells, leaving out any whose linked cell is already shown.
    /// </summary>
    private List<AnswerWord> FindNotFindWord()
    {
        List<AnswerWord> retList = new List<AnswerWord>();
        for (int i = 0; i < this.answerIndexLists.Count; ++i)
        {
            for (int j = 0; j < this.answerIndexLists[i].Count; ++j)
            {
                if (false == this.answerIndexLists[i][j].IsShow)
                {
                    if(this.answerIndexLists[i][j].LinkWord != null && 
                        this.answerIndexLists[i][j].LinkWord.IsShow)
                    { 
                        continue;
                    }
                    retList.Add(this.answerIndexLists[i][j]);
                }
            }
        }

        return retList;
    }

    /// <summary>
    /// Returns the first hidden cell at or after startIdx, skipping cells whose linked cell is
    /// shown; returns -1 when there is none or when startIdx is past the end.
    /// </summary>
    private int FindNextSpecialPosition(int wordIndex, int startIdx = 0)
    {
        for(int i = startIdx; i < this.answerIndexLists[wordIndex].Count; ++i)
        {
            if (false == this.answerIndexLists[wordIndex][i].IsShow)
            {
                if(this.answerIndexLists[wordIndex][i].LinkWord != null && 
                    this.answerIndexLists[wordIndex][i].LinkWord.IsShow)
                {
                    continue;
                }
                return i;
            }
        }

        return -1;
    }
    #endregion

    #region ShowWordCallback Function

    private void ShowWord(int _index)
    {
        bool isGetButterfly = false;
        // OnUpdateSpecialCount fires once for each marked cell in the solved word.
        for(int i = 0; i < this.answerIndexLists[_index].Count; ++i)
        {
            if(this.answerIndexLists[_index][i].IsSpecialWord)
            {
                isGetButterfly = true;
                this.OnUpdateSpecialCount(1);
            }

            bool isBonus = false;
            if(true == this.hasBonusWord && (_index == this.answerIndexLists.Count - 1))
            {
                isBonus = true;
            }
            
            // True when this word completes all answers, the bonus included, because CheckWord
            // adds the word to doneAnswers before calling here.
            bool lastWord = (doneAnswers.Count >= answers.Count);
            // Passes each letter's position so that cell animations can be staggered along the
            // word.
            this.answerIndexLists[_index][i].ShowWordWithAnimation(i, lastWord, isBonus);
        }

        // When the word held the marker a coin is awarded and the marker moves on; otherwise the
        // marker only moves on.
        if(isGetButterfly)
        {
            this.GetSpecialCoin();
        }
        else
        {
            this.MoveSpecial();
        }
    }
    #endregion

    //ANIMATION CALLBACK FUNCTIONS

    #region Callback
    /**
     * @brief : 글자애니메이션 콜백 처리
     */
    private void OnAnimationCount(int _count)
    {
        // Registered as AnswerWord.OnAnimation in SetInfo, so cells pass +1 and -1 through it.
        this.animationCount += _count;
    }
    
    private void HintAnimationTime()
    {
        // Registered as AnswerWord.UpdateHintAnimationTime in SetInfo, so cells can restart the
        // 5-second countdown.
        this.hintAnimationTime = 5f;
    }
    #endregion

    #region Coroutine Functions

    private IEnumerator hintCoroutine;
    private IEnumerator CoHintAnimation()
    {
        while(false == this.isDoneHintAnimation)
        {
            // Counts down by frame time and pulses all hinted cells each time the countdown
            // reaches zero. The loop ends once Release sets isDoneHintAnimation.
            this.hintAnimationTime -= Time.deltaTime;

            if(0 >= this.hintAnimationTime)
            {
                for(int i = 0; i < this.answerWordList.Count; ++i)
                {
                    if(true == this.answerWordList[i].IsShowHint)
                    {
                        this.answerWordList[i].HintAnimation();
                    }
                }

                this.HintAnimationTime();
            }

            yield return new WaitForEndOfFrame();
        }
    }
    #endregion
    public override void Release()
    {
        // Clearing the static callbacks lets the next board's SetInfo register its own.
        AnswerWord.OnAnimation = null;
        AnswerWord.UpdateHintAnimationTime = null;
        this.isDoneHintAnimation = true;

        for (int count = 0; count < this.answerWordList.Count; ++count)
        {
            // Cells go back to the pool, so the AnswerWord references kept in these lists must not
            // be used after this point.
            BMPool.Abandon(this.answerWordList[count].gameObject);
        }

        for(int i = 0; i < this.answerIndexLists.Count; ++i)
        {
            this.answerIndexLists[i].Clear();
        }
        this.answerIndexLists.Clear();

        // doneExtraWords and hintIndex are not cleared here, because they are the record's lists.
        this.answerWordList.Clear();
        this.answers.Clear();
        this.doneAnswers.Clear();
        this.hintOrderList.Clear();

        this.isSpecialLevel = false;
        this.hasBonusWord = false;

        this.StopCoroutine(hintCoroutine);
        base.Release();
    }
}
