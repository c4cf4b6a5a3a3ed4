/*
 * Runs the title screen. Awake records where the chef hat and buttons rest; the enter animation
 * moves them to offset starting points and tweens them back while the play button fades in.
 * OnEnterPopup keeps an optional level and plays that animation. It then opens the update popup
 * once per UpdateNum value with the daily reward check chained behind it, or the daily reward
 * popup alone. OnPlay picks a level, from the saved record when none was given, and switches to
 * PlayPopup after the leave animation.
 */
using PriveLio;
using PriveLio.Context;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;
using UnityEngine;

// 메인 팝업 명령어 정의.
public class MainPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd, IPopupAnimation
{
    [SerializeField]
    Camera cam;
    [SerializeField]
    GameObject curtain;
    [SerializeField]
    Transform logo;
    [SerializeField]
    Transform chefhat, star;
    [SerializeField]
    Transform btnCollection, btnContact, btnNoads;
    [SerializeField]
    tk2dSprite btnPlayUp;
    [SerializeField]
    TMPro.TextMeshPro textPlayUp;
    [SerializeField]
    tk2dSprite btnPlayDown;
    [SerializeField]
    TMPro.TextMeshPro textPlayDown;
    [SerializeField]
    tk2dSprite img_xmas_snowUp;
    [SerializeField]
    tk2dSprite img_xmas_snowDown;
    /// <summary>
    /// Level used by Play: set from OnEnterPopup's parameter, and filled from the saved record by
    /// OnPlay when still null.
    /// </summary>
    Data.Level curLevel;
    /// <summary>
    /// Set by OnPlay and cleared in its leave callback; while true, OnPlay, OnEscape, OnCollection
    /// and OnContact return at once.
    /// </summary>
    bool isClick = false;

    Vector3 chefhatOriginalPos;
    Vector3 btnCollectionOriginalPos;
    Vector3 btnContactOriginalPos;
    Vector3 btnNoadsOriginalPos;

    Sequence enterSeq, leaveSeq;

    /// <summary>
    /// Both animations compute their start and end points from these rest positions, captured once
    /// before any tween shifts the transforms.
    /// </summary>
    void Awake()
    {
        chefhatOriginalPos = chefhat.localPosition;
        btnCollectionOriginalPos = btnCollection.localPosition;
        btnContactOriginalPos = btnContact.localPosition;
        btnNoadsOriginalPos = btnNoads.localPosition;
    }

    public void DoDataExchange() { }

    // @ IPopupWnd
    public void OnEnterPopup(object param)
    {
        PlaySceneHandler.CurrentScene = PlaySceneHandler.SCENE.MAIN;
        curLevel = param as Data.Level;

        this.OnEnterPopupAnimation();
        // Skipped on the first run, leaving the key unwritten. Otherwise a stored number below
        // UpdateNum is raised to UpdateNum and saved before UpdatePopup opens, so each UpdateNum
        // value shows the popup once.
        if (!BMPlatform.isFirstRun && PlayerPrefs.GetInt(UpdatePopupHandler.UPDATE_KEY, 0) < UpdatePopupHandler.UpdateNum)
        {
            PlayerPrefs.SetInt(UpdatePopupHandler.UPDATE_KEY, UpdatePopupHandler.UpdateNum);
            PlayerPrefs.Save();
            // The daily reward check runs in the callback handed to UpdatePopup, so in this branch
            // DailyRewardPopup opens only through that callback.
            Scene.ShowPopup("UpdatePopup", null, delegate (object data)
            {
                if (DailyRewardPopupHandler.IsRewardDay())
                {
                    Scene.ShowPopup("DailyRewardPopup");
                }
            });
        }
        else if (DailyRewardPopupHandler.IsRewardDay())
        {
            Scene.ShowPopup("DailyRewardPopup");
        }
        // BGM 재생
        PlaySceneHandler.PlayBGM();
    }

    public void OnLeavePopup() { }

    // @ IPopupAnimation
    public void OnEnterPopupAnimation()
    {
        string tweenID = string.Format("{0}enter", gameObject.GetInstanceID());

        Color initColor = Color.white;
        initColor.a = 0.0f;

        // Start state: colors at alpha 0, logo at y=10, hat 1.5 above rest at scale 0, collection
        // and contact 2 below rest and faded out, star at scale 0.
        InitColor(initColor);

        logo.localPosition = new Vector3(0f, 10f, 0f);
        chefhat.localPosition = new Vector3(chefhatOriginalPos.x, chefhatOriginalPos.y + 1.5f, chefhatOriginalPos.z);
        chefhat.localScale = Vector3.zero;
        btnCollection.localPosition = new Vector3(btnCollectionOriginalPos.x, btnCollectionOriginalPos.y - 2f, btnCollectionOriginalPos.z);
        btnContact.localPosition = new Vector3(btnContactOriginalPos.x, btnContactOriginalPos.y - 2f, btnContactOriginalPos.z);
        star.localScale = Vector3.zero;

        btnCollection.gameObject.FadeOutRecursively(0.0f);
        btnContact.gameObject.FadeOutRecursively(0.0f);
        float duration = 1f;
        Sequence sq = new Sequence(new SequenceParms().Id(tweenID).OnComplete
        (
            delegate ()
            {
            }
        ));
        TweenParms parms = null;

        parms = new TweenParms().Prop("localPosition", new Vector3(0f, -0.5f, 0f));
        // The logo falls in three 0.33 s steps, from y=10 to -0.5, up to 0.25, then to 0, so it
        // overshoots and settles by about 1 s.
        sq.Insert(0f, HOTween.To(logo, duration * 0.33f, parms));
        parms = new TweenParms().Prop("localPosition", new Vector3(0f, 0.25f, 0f));
        sq.Insert(0.33f, HOTween.To(logo, duration * 0.33f, parms));
        parms = new TweenParms().Prop("localPosition", Vector3.zero);
        sq.Insert(0.66f, HOTween.To(logo, duration * 0.33f, parms));

        parms = new TweenParms().Prop("localPosition", btnCollectionOriginalPos);
        sq.Insert(0f, HOTween.To(btnCollection, 0.5f, parms));
        sq.InsertCallback(0f, () =>
        {
            btnCollection.gameObject.FadeInRecursively(0.5f);
        });

        // The play sprites, upper text and snow images fade from alpha 0 to white over 1 s; the
        // lower text fades to the 0.8 gray that InitColor also uses.
        Color colPlayUp = Color.white;
        parms = new TweenParms().Prop("color", colPlayUp);
        sq.Insert(0f, HOTween.To(btnPlayUp, duration, parms));
        sq.Insert(0f, HOTween.To(btnPlayDown, duration, parms));
        sq.Insert(0f, HOTween.To(textPlayUp, duration, parms));
        sq.Insert(0f, HOTween.To(img_xmas_snowUp, duration, parms));
        sq.Insert(0f, HOTween.To(img_xmas_snowDown, duration, parms));

        Color colPlayDown = new Color(0.8f, 0.8f, 0.8f, 1.0f);
        parms = new TweenParms().Prop("color", colPlayDown);
        sq.Insert(0f, HOTween.To(textPlayDown, duration, parms));

        parms = new TweenParms().Prop("localPosition", btnNoadsOriginalPos);
        parms = new TweenParms().Prop("localPosition", btnContactOriginalPos);
        sq.Insert(0.4f, HOTween.To(btnContact, 0.5f, parms));
        sq.InsertCallback(0.4f, () =>
        {
            btnContact.gameObject.FadeInRecursively(0.5f);
        });

        sq.InsertCallback(0f, () =>
        {
            logo.gameObject.FadeInRecursively(0.5f);
        });
        parms = new TweenParms().Prop("localScale", Vector3.one);
        sq.Insert(duration, HOTween.To(star, 0.33f, parms));

        // Starting at 1.5 s, the hat drops 1.5 units back to rest while growing from zero, so the
        // whole sequence runs about 2 s; EaseInBack with overshoot 5 pulls it back before the
        // drop.
        parms = new TweenParms().Prop("localPosition", chefhatOriginalPos).Ease(EaseType.EaseInBack, 5f);
        sq.Insert(1.5f, HOTween.To(chefhat, duration * 0.5f, parms));
        parms = new TweenParms().Prop("localScale", Vector3.one);
        sq.Insert(1.5f, HOTween.To(chefhat, duration * 0.5f, parms));

        sq.Play();
    }

    public void OnLeavePopupAnimation(Action _callback)
    {
        // Completing the enter sequence snaps every element to its final state, and the lines
        // below set colors, logo position and hat scale explicitly, so the exit always starts from
        // the fully shown layout.
        string tweenID = string.Format("{0}enter", gameObject.GetInstanceID());
        HOTween.Complete(tweenID);
        tweenID = string.Format("{0}leave", gameObject.GetInstanceID());

        InitColor(Color.white);
        logo.localPosition = Vector3.zero;
        chefhat.localScale = Vector3.one;

        float duration = 1f;

        // 두 번 터치 방지.
        PlayOverlayHandler.ButtonLock = true;

        // _callback runs only after the longest 1 s tweens finish; OnPlay relies on this to switch
        // popups after the exit.
        Sequence sq = new Sequence(new SequenceParms().Id(tweenID).OnComplete
        (
            delegate ()
            {
                if (_callback != null)
                {
                    _callback();
                }
            }
        ));

        TweenParms parms = null;

        Color colLeave = Color.white;
        colLeave.a = 0.0f;
        parms = new TweenParms().Prop("color", colLeave);
        sq.Insert(0f, HOTween.To(btnPlayUp, duration, parms));
        sq.Insert(0f, HOTween.To(btnPlayDown, duration, parms));
        sq.Insert(0f, HOTween.To(textPlayUp, duration, parms));
        sq.Insert(0f, HOTween.To(textPlayDown, duration, parms));
        sq.Insert(0f, HOTween.To(img_xmas_snowUp, duration, parms));
        sq.Insert(0f, HOTween.To(img_xmas_snowDown, duration, parms));

        // Reverses the entry: the logo rises back to y=10 over 1 s, and the collection and then
        // contact buttons (from 0.4 s) drop 2 units while fading.
        Vector3 logoLeavePos = new Vector3(0f, 10f, 0f);
        parms = new TweenParms().Prop("localPosition", logoLeavePos);
        sq.Insert(0f, HOTween.To(logo, duration, parms));

        Vector3 btnCollectionLeavePos = new Vector3(btnCollectionOriginalPos.x, btnCollectionOriginalPos.y - 2f, btnCollectionOriginalPos.z);
        parms = new TweenParms().Prop("localPosition", btnCollectionLeavePos);
        sq.Insert(0f, HOTween.To(btnCollection, 0.5f, parms));
        sq.InsertCallback(0f, () =>
        {
            btnCollection.gameObject.FadeOutRecursively(0.5f);
        });

        Vector3 btnNoadsLeavePos = new Vector3(btnNoadsOriginalPos.x, btnNoadsOriginalPos.y - 2f, btnNoadsOriginalPos.z);
        parms = new TweenParms().Prop("localPosition", btnNoadsLeavePos);
        Vector3 btnContactLeavePos = new Vector3(btnContactOriginalPos.x, btnContactOriginalPos.y - 2f, btnContactOriginalPos.z);
        parms = new TweenParms().Prop("localPosition", btnContactLeavePos);
        sq.Insert(0.4f, HOTween.To(btnContact, 0.5f, parms));
        sq.InsertCallback(0.4f, () =>
        {
            btnContact.gameObject.FadeOutRecursively(0.5f);
        });

        sq.InsertCallback(0f, () =>
        {
            logo.gameObject.FadeOutRecursively(0.2f);
        });

        sq.Play();
    }

    /// <summary>
    /// The lower text takes 0.8 gray with the given alpha; e.g. alpha 0 hides every element, white
    /// shows them fully.
    /// </summary>
    void InitColor(Color color)
    {
        btnPlayUp.color = color;
        btnPlayDown.color = color;
        textPlayUp.color = color;
        textPlayDown.color = new Color(0.8f, 0.8f, 0.8f, color.a);
        img_xmas_snowUp.color = color;
        img_xmas_snowDown.color = color;
    }

    // 이벤트
    protected void OnPlay()
    {
        if (isClick)
        {
            return;
        }

        BMSoundHelper.Play("btn_click");
        isClick = true;

        if (DataContainer<Data.Root>.Data.gameData == null)
        {
            Debug.Log("gamedata is null");
        }

        if (DataContainer<Data.Root>.Data.gameData.record == null)
        {
            Debug.Log("record is null");
        }

        if (curLevel == null)
        {
            // 저장된 패키지 인덱스와 레벨 인덱스
            int packIndex = DataContainer<Data.Root>.Data.gameData.record.currentPackIndex;
            int levelIndex = DataContainer<Data.Root>.Data.gameData.record.currentLevelIndex;
            // 패키지가 아직 없으면
            if (packIndex >= DataContainer<Data.Root>.Data.packs.Length)
            {
                // 없으면 현재 패키지에서 마지막 레벨 열기
                packIndex = DataContainer<Data.Root>.Data.packs.Length - 1;
                levelIndex = DataContainer<Data.Root>.Data.packs[packIndex].levels.Length - 1;
            }

            curLevel = DataContainer<Data.Root>.Data.packs[packIndex].levels[levelIndex];
        }

        // isClick stays true until this callback runs at the end of the leave sequence, then
        // PlayPopup opens with the chosen level.
        OnLeavePopupAnimation(delegate ()
        {
            isClick = false;

            // show play
            PlaySceneHandler.PopupCloseAndShow("MainPopup", "PlayPopup", curLevel);
        });
    }

    protected void OnEscape()
    {
        // escape 키가 눌렸을때 처리할 사항을 정의합니다.
        if (isClick)
        {
            return;
        }
        // Opens QuitPopup without a click sound and without setting isClick.
        Scene.ShowPopup("QuitPopup");
    }

    void OnCollection()
    {
        if (isClick)
        {
            return;
        }

        BMSoundHelper.Play("btn_click");
        Scene.ShowPopup("CollectionPopup");
    }

    void OnContact()
    {
        if (isClick)
        {
            return;
        }

        BMSoundHelper.Play("btn_click");
        BMCommon.Share.SendFeedback();
    }
}
