/*
 * Drives the in-game popup. OnEnterPopup records the update number on a first run, titles the
 * screen with the pack name and the 1-based level number, has GameManager build the level, and
 * plays the enter animation. The resting positions of the shuffle and hint buttons are captured in
 * Awake; both the enter and leave animations move the buttons between those positions and a spot 2
 * units lower, fading them as they go, with hint starting 0.2 s after shuffle. Every button
 * handler with code returns early during a tutorial or once the game state is CLEAR. Escape opens
 * the settings popup and maps its reply to a move to the main or level popup.
 */
using System;
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

using TMPro;
using PriveLio;
using PriveLio.Context;

public class PlayPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd, IPopupAnimation
{
    [SerializeField] Camera cam = null;
    [SerializeField] GameObject curtain = null;
    [SerializeField] TextMeshPro title = null;
    [SerializeField] Transform btnShuffle = null;
    [SerializeField] Transform btnHint = null;

    Vector3 btnShuffleOriginalPos = Vector3.zero;
    Vector3 btnHintOriginalPos = Vector3.zero;
    /// <summary>
    /// Captures the layout positions once, before any animation moves the buttons; the tweens use
    /// them as resting spots.
    /// </summary>
    private void Awake()
    {
        btnShuffleOriginalPos = btnShuffle.localPosition;
        btnHintOriginalPos = btnHint.localPosition;
    }


    #region Handler Events
    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        if (BMPlatform.isFirstRun)
        {
            PlayerPrefs.SetInt(UpdatePopupHandler.UPDATE_KEY, UpdatePopupHandler.UpdateNum);
            PlayerPrefs.Save();
        }
        PlaySceneHandler.CurrentScene = PlaySceneHandler.SCENE.PLAY;

        Data.Level level = param as Data.Level;

        title.textContainer.anchorPosition = TextContainerAnchors.Middle;
        // levelIndex is zero-based, so index 0 is shown as "<pack> - 1".
        title.text = string.Format("{0} - {1}", DataContainer<Data.Root>.Data.packs[level.packIndex].name, level.levelIndex+1);

        // Scale is reset and the mesh rebuilt first so that the bounds describe the text at scale
        // 1.
        title.transform.localScale = Vector3.one;
        title.ForceMeshUpdate();
        // The factor is the constant divided by the length of the bounds' diagonal, clamped to the
        // range 0.8 to 1. A diagonal twice the constant gives 0.5, which is raised to 0.8, while a
        // short title gives more than 1, which is capped at 1.
        float scaleFactor = 2.336471f / title.bounds.size.magnitude;
        scaleFactor = scaleFactor < 0.8f ? 0.8f : scaleFactor;
        scaleFactor = scaleFactor > 1f ? 1f : scaleFactor;

        title.transform.localScale = (Vector3.one * scaleFactor);

        // GameManager builds the level before its own enter animation is started in
        // OnEnterPopupAnimation.
        GameManager.Instance.MakeLevel(level);

        OnEnterPopupAnimation();

        PlaySceneHandler.PlayBGM();
    }

    public void OnLeavePopup()
    {
        GameManager.Instance.LeaveGame();
    }

    public void OnEnterPopupAnimation()
    {
        GameManager.Instance.OnEnterAnimation();

        string tweenID = string.Format("{0}enter", this.GetInstanceID());

        // Buttons start 2 units lower and fully faded, then rise while fading in over 0.5 s; hint
        // lags shuffle by 0.2 s, so the sequence lasts 0.7 s.
        btnShuffle.localPosition = new Vector3(btnShuffleOriginalPos.x, btnShuffleOriginalPos.y - 2.0f, btnShuffleOriginalPos.z);
        btnHint.localPosition = new Vector3(btnHintOriginalPos.x, btnHintOriginalPos.y - 2.0f, btnHintOriginalPos.z);

        btnShuffle.gameObject.FadeOutRecursively(0.0f);
        btnHint.gameObject.FadeOutRecursively(0.0f);

        float duration = 1.0f;

        Sequence seq = new Sequence(new SequenceParms().Id(tweenID));
        TweenParms parms = null;

        parms = new TweenParms().Prop("localPosition", btnShuffleOriginalPos);
        seq.Insert(0.0f, HOTween.To(btnShuffle, 0.5f, parms));
        seq.InsertCallback(0.0f, () =>
        {
            btnShuffle.gameObject.FadeInRecursively(0.5f);
        });

        parms = new TweenParms().Prop("localPosition", btnHintOriginalPos);
        seq.Insert(0.2f, HOTween.To(btnHint, 0.5f, parms));
        seq.InsertCallback(0.2f, () =>
        {
            btnHint.gameObject.FadeInRecursively(0.5f);
        });

        seq.Play();
    }

    public void OnLeavePopupAnimation(System.Action _callback)
    {
        string tweenID = string.Format("{0}enter", this.GetInstanceID());
        // Completing the enter sequence first keeps two sequences from moving the buttons at the
        // same time.
        HOTween.Complete(tweenID);

        GameManager.Instance.OnLeaveAnimation();

        tweenID = string.Format("{0}leave", this.GetInstanceID());

        float duration = 1.0f;

        // Overlay buttons are locked for the leave, and the callback runs only when the 0.7 s
        // sequence completes.
        PlayOverlayHandler.ButtonLock = true;
        Sequence seq = new Sequence(new SequenceParms().Id(tweenID).OnComplete(()=>
        {
            _callback?.Invoke();
        }));
        TweenParms parms = null;

        Vector3 pos = new Vector3(btnShuffleOriginalPos.x, btnShuffleOriginalPos.y - 2.0f, btnShuffleOriginalPos.z);
        parms = new TweenParms().Prop("localPosition", pos);
        seq.Insert(0.0f, HOTween.To(btnShuffle, 0.5f, parms));
        seq.InsertCallback(0.0f, () =>
        {
            btnShuffle.gameObject.FadeOutRecursively(0.5f, false);
        });

        pos = new Vector3(btnHintOriginalPos.x, btnHintOriginalPos.y - 2.0f, btnHintOriginalPos.z);
        parms = new TweenParms().Prop("localPosition", pos);
        seq.Insert(0.2f, HOTween.To(btnHint, 0.5f, parms));
        seq.InsertCallback(0.2f, () =>
        {
            btnHint.gameObject.FadeOutRecursively(0.5f, false);
        });

        seq.Play();
    }
    #endregion

    #region Button Events
    void OnShuffle()
    {
        if (TutorialPopupHandler.IsTutorial)
        {
            return;
        }

        // Once the level is CLEAR, this handler does nothing.
        if (GameManager.Instance.GameState == GameManager.GAME_STATE.CLEAR)
        {
            return;
        }

        GameManager.Instance.ShuffleSpellings();
    }

    void OnHint()
    {
        if (TutorialPopupHandler.IsTutorial)
        {
            return;
        }

        if (GameManager.Instance.GameState == GameManager.GAME_STATE.CLEAR)
        {
            return;
        }

        GameManager.Instance.HintSpelling();
    }

    void OnCookiejar()
    {
        if (TutorialPopupHandler.IsTutorial)
        {
            return;
        }

        if (GameManager.Instance.GameState == GameManager.GAME_STATE.CLEAR)
        {
            return;
        }
        BMSoundHelper.Play("btn_click", false, 1.0f);
        GameManager.Instance.ShowExtraWordPopup();
    }

    void OnCheat() { }

    void OnEscape()
    {
        if (TutorialPopupHandler.IsTutorial)
        {
            return;
        }
        if (GameManager.Instance.GameState == GameManager.GAME_STATE.CLEAR)
        {
            return;
        }
        // The settings popup hands back { button name, popup to close }; only "HOME" and "QUIT" lead
        // anywhere, and anything else leaves play as it is.
        Scene.ShowPopup("SettingPopup", Scene.CurrentPopup().name, (data) =>
        {
            // A reply that is not an object array leaves both names empty; a non-string element
            // becomes null through as, and the IsNullOrEmpty checks below treat that the same as
            // empty.
            object[] param_array = data as object[];
            string buttonName = string.Empty;
            string closePopup = string.Empty;

            if (param_array != null)
            {
                if(param_array[0] != null)
                {
                    buttonName = param_array[0] as string;
                }

                if (param_array[1] != null)
                {
                    closePopup = param_array[1] as string; 
                }

                string requestPopup = string.Empty;
                object requestParam = null;
                if(!string.IsNullOrEmpty(buttonName))
                {
                    if(buttonName.Equals("HOME"))
                    {
                        requestPopup = "MainPopup";
                    }
                    else if(buttonName.Equals("QUIT"))
                    {
                        requestPopup = "LevelPopup";
                        // QUIT returns to the level list of the pack being played.
                        requestParam = DataContainer<Data.Root>.Data.packs[GameManager.Instance.CurLevel.packIndex];
                    }
                }

                if(!string.IsNullOrEmpty(closePopup) && !string.IsNullOrEmpty(requestPopup))
                {
                    // Switches only when both names are known, closing the reported popup with its
                    // animation.
                    PlaySceneHandler.PopupCloseWithAnimationAndShow(closePopup, requestPopup, requestParam);
                }
            }            
        });
    }
    #endregion
}
