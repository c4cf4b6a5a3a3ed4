/*
 * Shows the level list for one pack. OnEnterPopup returns any pooled widgets, builds one
 * LevelWidget per level of the pack passed as its parameter, scrolls so the first uncleared level
 * is in view, and slides the widgets in from the side. Leaving slides them out again and runs the
 * caller's callback when the sequence ends; OnBack and OnEscape use that callback to switch to
 * PackagePopup. Enter and leave sequences are named from the instance ID, so each one finishes the
 * other before it starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;
using PriveLio;

// 단계 선택 명령어 정의.
public class LevelPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd, IPopupAnimation
{
    [SerializeField]
    Camera cam;

    // smart scroll view
    [SerializeField]
    GameObject curtain;
    [SerializeField]
    tk2dUIScrollableArea scrollArea;
    [SerializeField]
    private Transform contentContainer;
    [SerializeField]
    TMPro.TextMeshPro title;
    /// <summary>
    /// Set by OnBack and OnEscape and cleared in their leave callbacks; while true, OnCollection,
    /// OnBack and OnEscape return at once.
    /// </summary>
    bool isClick = false;

    List<LevelWidget> widgetList = new List<LevelWidget>();
    /// <summary>
    /// Index of the lowest level whose record is not cleared, or 0 when every level is cleared or
    /// there are none.
    /// </summary>
    int visibleIndex = 0;

    public void DoDataExchange() { }

    // @ IPopupWnd
    public void OnEnterPopup(object param)
    {
        // scroll view enable
        scrollArea.enabled = true;
        // popup이 켜질때 처리할 사항을 정리합니다.
        PlaySceneHandler.CurrentScene = PlaySceneHandler.SCENE.LEVEL;
        // Clearing first returns widgets from an earlier showing to the pool, so reopening the
        // popup does not stack a second set of levels.
        Init();
        Data.Pack pak = param as Data.Pack;
        if (pak != null)
        {
            title.textContainer.anchorPosition = TMPro.TextContainerAnchors.Middle;
            title.text = pak.name;
            title.transform.localScale = Vector3.one;
            // The mesh is rebuilt now so the bounds read below describe the new text at unit
            // scale.
            title.ForceMeshUpdate();

            // Text가 길면 Scale을 줄입니다.
            float TitleScale = 2.336471f / title.bounds.size.magnitude;
            TitleScale = TitleScale < 0.8f ? 0.8f : TitleScale;
            TitleScale = TitleScale > 1.0f ? 1.0f : TitleScale;
            title.transform.localScale = Vector3.one * TitleScale;

            CreateLevels(pak.levels);
        }

        this.OnEnterPopupAnimation();

        // BGM 재생
        PlaySceneHandler.PlayBGM();

        // Rate Popup
        if (!PlayerPrefs.HasKey(RatePopupHandler.OPEN_RATE))
        {
            // Runs only while the general rate key is absent. For the three titles named here, the
            // pack's own flag is saved before the popup opens, so each pack shows RatePopup at
            // most once.
            if (title.text.Equals("Egg") && !PlayerPrefs.HasKey("SHOW_RATE_EGG"))
            {
                PlayerPrefs.SetInt("SHOW_RATE_EGG", 1);
                PlayerPrefs.Save();
                Scene.ShowPopup("RatePopup", "Egg");
            }
            else if (title.text.Equals("Cinnamon") && !PlayerPrefs.HasKey("SHOW_RATE_CINNAMON"))
            {
                PlayerPrefs.SetInt("SHOW_RATE_CINNAMON", 1);
                PlayerPrefs.Save();
                Scene.ShowPopup("RatePopup", "Cinnamon");
            }
            else if (title.text.Equals("Cloves") && !PlayerPrefs.HasKey("SHOW_RATE_CLOVES"))
            {
                PlayerPrefs.SetInt("SHOW_RATE_CLOVES", 1);
                PlayerPrefs.Save();
                Scene.ShowPopup("RatePopup", "Cloves");
            }
        }

        // Subscribed here and removed in OnLeavePopup, so theme changes recolor the widgets while
        // the popup is open.
        ThemeHandler.Instance.OnChangeTheme += ChangeTheme;
    }

    public void OnLeavePopup()
    {
        ThemeHandler.Instance.OnChangeTheme -= ChangeTheme;
        Init();
    }

    // @ IPopupAnimation
    public void OnEnterPopupAnimation()
    {
        // scroll view disable
        scrollArea.enabled = false;
        string tweenID = string.Format("{0}leave", GetInstanceID());
        // Finishing a running leave sequence first snaps the widgets to its end state before the
        // enter tween starts from them.
        HOTween.Complete(tweenID);
        tweenID = string.Format("{0}enter", GetInstanceID());
        HOTween.Complete(tweenID);
        float tweenTime = 1f;
        // The scroll area, disabled above, comes back on only when this sequence completes, so
        // dragging cannot move the list during the slide-in.
        Sequence sq = new Sequence(new SequenceParms().Id(tweenID).OnComplete
        (
            delegate ()
            {
                // scroll view enable
                scrollArea.enabled = true;
            }
        ));

        TweenParms parms = null;
        int count = 0;
        for(int i=0; i<widgetList.Count; i++)
        {
            // All widgets are inserted at time 0, so they slide together to x=0 at their own y
            // over 0.7 s, with EaseOutBack overshoot 0.5; their starting x is set in CreateLevels.
            parms = new TweenParms().Prop("localPosition", new Vector3(0f, widgetList[i].transform.localPosition.y, -1f)).Ease(EaseType.EaseOutBack, 0.5f);
            sq.Insert(0f, HOTween.To(widgetList[i].transform, 0.7f, parms));

            if(visibleIndex - 3 <= i)
            {
                count++;
            }
        }

        sq.Play();
    }

    public void OnLeavePopupAnimation(Action _callback)
    {
        StartCoroutine(CoLeavePopupAnimation(_callback));
    }

    public void ChangeTheme()
    {
        if (widgetList != null)
        {
            for (int i = 0; i < widgetList.Count; i++)
            {
                widgetList[i].ChangeTheme();
            }
        }
    }


    /// <summary>
    /// Finishes any running enter sequence and waits for the end of the frame. It then calls
    /// CheckViewOnCamera on each widget, slides all of them sideways, and calls the callback when
    /// the sequence completes. The scroll area stays disabled afterwards.
    /// </summary>
    IEnumerator CoLeavePopupAnimation(Action _callback)
    {
        // scroll view disable
        scrollArea.enabled = false;
        string tweenID = string.Format("{0}enter", GetInstanceID());
        HOTween.Complete(tweenID);
        tweenID = string.Format("{0}leave", GetInstanceID());
        HOTween.Complete(tweenID);
        float tweenTime = 1f;

        yield return new WaitForEndOfFrame();
        for (int i = 0; i < widgetList.Count; i++)
        {
            widgetList[i].CheckViewOnCamera();
        }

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

        var _offsetX = 12f;

        // With PostScene ordered after PACKAGE, the widgets leave to x=-12, otherwise to x=12;
        // OnBack and OnEscape set PostScene to PACKAGE, so they take the +12 side.
        if (PlaySceneHandler.PostScene > PlaySceneHandler.SCENE.PACKAGE)
        {
            _offsetX = -_offsetX;
        }

        int count = 0;
        for (int i = 0; i < widgetList.Count; i++)
        {
            parms = new TweenParms().Prop("localPosition", new Vector3(_offsetX, widgetList[i].transform.localPosition.y, -1f)).Ease(EaseType.EaseInBack, 0.5f);
            sq.Insert(0f, HOTween.To(widgetList[i].transform, 0.7f, parms));
        }

        sq.Play();
    }

    /// <summary>
    /// Runs both on entry, before the list is rebuilt, and on leave.
    /// </summary>
    void Init()
    {
        // level widget 풀반납
        for (int i = 0; i < widgetList.Count; i++)
        {
            BMPool.Abandon(widgetList[i].gameObject);
        }

        widgetList.Clear();

        visibleIndex = 0;
    }

    /// <summary>
    /// Lays the levels out top to bottom, 2.3 units apart (level i at y = -2.3·i), each starting
    /// off to the side for the slide-in. It then sizes the scroll content and positions the
    /// container.
    /// </summary>
    private void CreateLevels(Data.Level[] levels)
    {
        GameObject tempObj = null;
        LevelWidget lv = null;

        float height = 2.3f;
        float scrollViewPosY = 0f;
        int aim = 0;
        bool isFirst = false;

        var _offsetX = 12f;

        // Start side mirrors the leave logic but uses PreScene: after PACKAGE in enum order the
        // widgets start at x=-12, otherwise at x=12.
        if (PlaySceneHandler.PreScene > PlaySceneHandler.SCENE.PACKAGE)
        {
            _offsetX = -_offsetX;
        }

        for (int i = 0; i < levels.Length; i++)
        {
            tempObj = BMPool.GetItem("Level", contentContainer);
            if (tempObj != null)
            {
                tempObj.transform.localPosition = Vector3.one;
                tempObj.transform.localScale = Vector3.one;
                tempObj.transform.eulerAngles = Vector3.zero;
                lv = tempObj.GetComponent<LevelWidget>();
            }

            if(lv != null)
            {
                lv.SetInfo(i, levels[i]);
                widgetList.Add(lv);
            }

            // 레벨 배치하기.
            tempObj.transform.localPosition = new Vector3(_offsetX, -height * i, -1f);

            // record가 false인 레벨 중 가장 인덱스가 낮은 레벨
            if (!levels[i].record.isClear && !isFirst)
            {
                // isFirst keeps only the first uncleared level; e.g. with levels 0–3 cleared and 4
                // not, scrollViewPosY becomes 9.2 and visibleIndex 4.
                aim = i;
                scrollViewPosY = height * i;

                isFirst = true;
                visibleIndex = i;
            }
        }

        // scrollview 길이 계산
        Bounds bnd = Scene.GetRenderBound(contentContainer.gameObject);
        // Measured after every widget is placed: the rendered height of all widgets plus 1.5 units
        // of padding.
        scrollArea.ContentLength = bnd.size.y + 1.5f;


        // 레벨이 8개 이하는 상단으로 정렬, 8개 이상은 해금한 레벨중 첫번째 레벨이 중단이 되도록 정렬
        if (levels.Length <= 8)
        {
            contentContainer.localPosition = Vector3.zero;
        }
        else
        {
            // When the target is more than 6.9 units down, the container is raised by the excess,
            // capped at the scrollable range; e.g. first uncleared level 10 gives 23 - 6.9 = 16.1,
            // unless ContentLength minus VisibleAreaLength is smaller.
            if (scrollViewPosY > 6.9f)
            {
                float posy = scrollViewPosY - 6.9f;
                float max = scrollArea.ContentLength - scrollArea.VisibleAreaLength;
                posy = posy > max ? max : posy;
                contentContainer.localPosition = new Vector3(0f, posy, 0f);
            }
            else
            {
                contentContainer.localPosition = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// button event
    /// </summary>
    protected void OnCollection()
    {
        if (isClick)
        {
            return;
        }

        BMSoundHelper.Play("btn_click");
        Scene.ShowPopup("CollectionPopup");
    }

    protected void OnBack()
    {
        if (isClick)
        {
            return;
        }
        BMSoundHelper.Play("btn_click");

        // back scene

        isClick = true;
        // Setting PACKAGE here decides the slide-out direction in CoLeavePopupAnimation.
        PlaySceneHandler.PostScene = PlaySceneHandler.SCENE.PACKAGE;

        // popup leave
        OnLeavePopupAnimation(delegate ()
        {
            // Cleared before switching popups, so the handler accepts input the next time it is
            // shown.
            isClick = false;

            PlaySceneHandler.PopupCloseAndShow("LevelPopup", "PackagePopup");
        });
    }

    protected void OnEscape()
    {
        // escape 키가 눌렸을때 처리할 사항을 정의합니다.
        if (isClick)
        {
            return;
        }

        // Same path as OnBack but without the click sound.
        isClick = true;
        PlaySceneHandler.PostScene = PlaySceneHandler.SCENE.PACKAGE;

        OnLeavePopupAnimation(delegate ()
        {
            isClick = false;
            PlaySceneHandler.PopupCloseAndShow("LevelPopup", "PackagePopup");
        });
    }
}
