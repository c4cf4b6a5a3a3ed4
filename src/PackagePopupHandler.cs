/*
 * Builds and animates the list of pack bundles. OnEnterPopup returns the old widgets to the pool
 * through Init, then CreatePackages takes one widget per bundle name from the pool, stacks them
 * downward 12 units to one side and works out which bundle the player is in; OnEnterPopupAnimation
 * then slides them to x = 0. When CreatePackages finds a bundle cleared for the first time, it
 * saves that index, locks the overlay buttons and sets hasClearPackBundle. The enter animation
 * then opens the clear popup and, once that popup closes, marks the collection and scrolls to the
 * next bundle. isDoneClearBundle blocks back, escape and collection until that flow ends, and
 * isClick blocks a second leave while one is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

using TMPro;

using PriveLio.Context;

public class PackagePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd, IPopupAnimation
{
    [SerializeField] Camera cam = null;
    [SerializeField] GameObject curtain = null;

    [SerializeField] tk2dUIScrollableArea scrollArea = null;
    [SerializeField] Transform contentContainer = null;

    bool isClick = false;
    /// <summary>
    /// Index of the bundle that holds currentPackIndex, or the bundle count once every pack is
    /// done; while a new clear is pending, the enter animation treats currentBundleIndex - 1 as the
    /// bundle just cleared.
    /// </summary>
    int currentBundleIndex = 0;

    List<PackageBundleWidget> bundleWidgetList = new List<PackageBundleWidget>();
    bool hasClearPackBundle = false;
    /// <summary>
    /// Starts true; CreatePackages sets it false only when a new clear is pending, and the
    /// clear-popup reply sets it back to true.
    /// </summary>
    bool isDoneClearBundle = true;

    #region Handler Events
    public void DoDataExchange() {}

    public void OnEnterPopup(object param) { 
        // OnEnterPopupAnimation turns scrolling off again until its slide-in completes.
        scrollArea.enabled = true;

        PlaySceneHandler.CurrentScene = PlaySceneHandler.SCENE.PACKAGE;

        Init();

        // A param that is not a Data.Pack becomes null here and is forwarded as null to each
        // widget's SetInfo.
        Data.Pack data = param as Data.Pack;

        CreatePackages(data);

        OnEnterPopupAnimation();

        PlaySceneHandler.PlayBGM();
    }

    public void OnLeavePopup() { 
        Init();
    }

    public void OnEnterPopupAnimation()
    {
        scrollArea.enabled = false;

        // Completing any running leave or enter sequence with this instance's IDs jumps it to its
        // end state, so the new slide-in starts from settled positions.
        string tweenID = string.Format("{0}leave", this.GetInstanceID());
        HOTween.Complete(tweenID);
        tweenID = string.Format("{0}enter", this.GetInstanceID());
        HOTween.Complete(tweenID);

        float duration = 1.0f;
        TweenDelegate.TweenCallback OnComplete_enter = () =>
        {
            scrollArea.enabled = true;
        };

        Sequence seq = new Sequence(new SequenceParms().Id(tweenID).OnComplete(OnComplete_enter));
        TweenParms parms = null;
        int animationCount = 0;

        for (int i1 = 0; i1 < bundleWidgetList.Count; ++i1)
        {
            // Each widget keeps its y and slides from the side offset set in CreatePackages to x =
            // 0 over 0.7 s with an overshooting ease.
            parms = new TweenParms().Prop("localPosition", new Vector3(0.0f, bundleWidgetList[i1].transform.localPosition.y, -0.1f)).Ease(EaseType.EaseOutBack, 0.5f);
            seq.Insert(0.0f, HOTween.To(bundleWidgetList[i1].transform, 0.7f, parms));

            if (currentBundleIndex - 1 < i1)
            {
                ++animationCount;
            }
        }

        // The content is moved to the cleared bundle at once. At 0.8 s, after the slide-in, the
        // clear popup opens with that bundle's name and collection position, and the ButtonLock
        // raised in CreatePackages is released.
        if(hasClearPackBundle)
        {
            scrollArea.enabled = false;

            // A widget's local y is minus the running scroll length, so its absolute value is how
            // far the container must move up to bring that widget to the container origin.
            float bundleWidgetPosY = bundleWidgetList[currentBundleIndex - 1].transform.localPosition.y;
            contentContainer.localPosition = new Vector3(0.0f, Mathf.Abs(bundleWidgetPosY), 0.0f);

            seq.InsertCallback(0.8f, () =>
            {
                PlayOverlayHandler.ButtonLock = false;
                object[] param = new object[2] {
                    bundleWidgetList[currentBundleIndex - 1].BundleName,
                    bundleWidgetList[currentBundleIndex - 1].CollectionPos() };
                

                Scene.ShowPopup("PackageClearPopup", param, (data) =>
                {
                    // Runs when the clear popup reports back: the cleared bundle now shows its
                    // collection.
                    bundleWidgetList[currentBundleIndex - 1].SetCollection(true);

                    // After the last bundle there is nothing further to scroll to, so scrolling
                    // and input are turned back on at once.
                    if (currentBundleIndex < bundleWidgetList.Count)
                    {
                        bundleWidgetPosY = bundleWidgetList[currentBundleIndex].transform.localPosition.y;
                        // Waits 0.8 s, then scrolls to the next bundle over 0.7 s, and only then
                        // turns scrolling back on and ends the clear flow.
                        HOTween.To(contentContainer, 0.7f, new TweenParms()
                            .Prop("localPosition", new Vector3(0.0f, Mathf.Abs(bundleWidgetPosY), 0.0f))
                            .Delay(0.8f)
                            .OnComplete(()=>
                            {
                                scrollArea.enabled = true;
                                isDoneClearBundle = true;
                            }));
                    }
                    else
                    {
                        scrollArea.enabled = true;
                        isDoneClearBundle = true;
                    }
                });
            });
        }
        seq.Play();
    }

    /// <summary>
    /// Runs as a coroutine so that each widget's camera check happens at the end of the frame,
    /// before the slide-out tweens are built.
    /// </summary>
    public void OnLeavePopupAnimation(Action _callback)
    {
        StartCoroutine(CoLeavePopupAnimation(_callback));
    }

    IEnumerator CoLeavePopupAnimation(Action _callback)
    {
        scrollArea.enabled = false;

        string tweenID = string.Format("{0}enter", this.GetInstanceID());
        HOTween.Complete(tweenID);
        tweenID = string.Format("{0}leave", this.GetInstanceID());
        HOTween.Complete(tweenID);

        float duration = 1.0f;

        yield return new WaitForEndOfFrame();
        for(int i0 = 0; i0 < bundleWidgetList.Count; ++i0)
        {
            bundleWidgetList[i0].CheckViewOnCamera();
        }

        TweenDelegate.TweenCallback OnComplete_leave = () =>
        {
            // Runs only after the whole slide-out sequence finishes; the callers use it to reset
            // isClick and switch popups.
            _callback?.Invoke();
        };
        
        Sequence seq = new Sequence(new SequenceParms().Id(tweenID).OnComplete(OnComplete_leave));
        TweenParms parms = null;
        int animationCount = 0;

        // Widgets leave toward x = 12, or toward x = -12 when PostScene orders above MAIN;
        // CreatePackages uses PreScene in the same way to choose the side they arrive from.
        float posx = 12.0f;
        if (PlaySceneHandler.PostScene > PlaySceneHandler.SCENE.MAIN)
        {
            posx = posx * -1.0f;
        }

        for (int i1 = 0; i1 < bundleWidgetList.Count; ++i1)
        {
            parms = new TweenParms().Prop("localPosition", new Vector3(posx, bundleWidgetList[i1].transform.localPosition.y, -0.1f)).Ease(EaseType.EaseInBack, 0.5f);
            seq.Insert(0.0f, HOTween.To(bundleWidgetList[i1].transform, 0.7f, parms));
        }

        seq.Play();
    }
    #endregion


    // Custom Methods
    void Init()
    {
        // Widgets go back to the pool and the list is emptied, so each entry builds a fresh set;
        // currentBundleIndex and isDoneClearBundle are recomputed in CreatePackages.
        for (int i0 = 0; i0 < bundleWidgetList.Count; ++i0)
        {
            BMPool.Abandon(bundleWidgetList[i0].gameObject);
        }
        bundleWidgetList.Clear();

        hasClearPackBundle = false;
    }

    void CreatePackages(Data.Pack _data)
    {
        GameObject item = null;
        PackageBundleWidget packageBundle = null;

        float scrollLength = 0.0f;
        int start = 0, last = 0;
        float posx = 12.0f;
        if (PlaySceneHandler.PreScene > PlaySceneHandler.SCENE.MAIN)
        {
            posx = posx * -1.0f;
        }

        // Takes one pooled widget per bundle name; bundlecount and bundledesc need an entry at
        // each index.
        for (int i0 = 0; i0 < DataContainer<Data.Root>.Data.packBundle.bundlenames.Length; ++i0)
        {
            item = BMPool.GetItem("PackageBundle", this.contentContainer);
            if (item != null)
            {
                item.transform.localPosition = new Vector3(posx, -scrollLength, -0.1f);
                item.transform.localScale = Vector3.one;
                item.transform.eulerAngles = Vector3.zero;
                packageBundle = item.GetComponent<PackageBundleWidget>();
            }
            if (packageBundle != null)
            {
                // start is the sum of the earlier counts and last adds this bundle's count, so
                // counts {5, 3} give 0 to 5 for bundle 0 and 5 to 8 for bundle 1.
                start = last;
                last = start + DataContainer<Data.Root>.Data.packBundle.bundlecount[i0];

                packageBundle.SetInfo(_data,
                    DataContainer<Data.Root>.Data.packBundle.bundlenames[i0],
                    DataContainer<Data.Root>.Data.packBundle.bundledesc[i0],
                    start,
                    last);

                if (packageBundle.IsClearBundle)
                {
                    // Only a bundle whose index is above the saved lastClearBundle saves progress,
                    // locks the overlay buttons and waits for the clear animation; a bundle
                    // cleared earlier shows its collection at once. With lastClearBundle 0 and
                    // bundles 0 and 1 both cleared, bundle 1 starts the flow.
                    if (DataContainer<Data.Root>.Data.packBundle.record.lastClearBundle < i0)
                    {
                        DataContainer<Data.Root>.Data.packBundle.record.lastClearBundle = i0;
                        DataContainer<Data.Root>.Data.packBundle.SaveContext();
                        hasClearPackBundle = true;
                        PlayOverlayHandler.ButtonLock = true;
                    }
                    else
                    {
                        packageBundle.SetCollection(true);
                    }
                }
                else
                {
                    packageBundle.SetCollection(false);
                }

                bundleWidgetList.Add(packageBundle);

            }

            // The next widget goes 1 unit below the current rendered height of the container's
            // contents.
            Bounds bound = Scene.GetRenderBound(contentContainer.gameObject);
            scrollLength = bound.size.y + 1.0f;
        }
        // Adds 1.5 units of padding after the last widget's position.
        scrollArea.ContentLength = scrollLength + 1.5f;

        int levelCount = 0;
        currentBundleIndex = 0;

        // Past the last pack, currentBundleIndex becomes the bundle count, one beyond the last
        // widget.
        if (DataContainer<Data.Root>.Data.gameData.record.currentPackIndex >= DataContainer<Data.Root>.Data.packs.Length)
        {
            currentBundleIndex = DataContainer<Data.Root>.Data.packBundle.bundlecount.Length;
        }
        else
        {
            // Counts {5, 5} with currentPackIndex 5 give levelCount 5 at i0 = 0 (4 < 5), then 10
            // at i0 = 1, so the index becomes 1; if no bundle matches, it stays 0.
            for (int i0 = 0; i0 < DataContainer<Data.Root>.Data.packBundle.bundlecount.Length; ++i0)
            {
                levelCount += DataContainer<Data.Root>.Data.packBundle.bundlecount[i0];
                if (levelCount - 1 >= DataContainer<Data.Root>.Data.gameData.record.currentPackIndex)
                {
                    currentBundleIndex = i0;
                    break;
                }
            }
        }

        // With no clear pending, the container jumps straight to the current bundle; the
        // all-packs-done index wraps to bundle 0 here.
        if(!hasClearPackBundle)
        {
            if(currentBundleIndex >= bundleWidgetList.Count)
            {
                currentBundleIndex = 0;
            }
            float bundleWidgetPosY = bundleWidgetList[currentBundleIndex].transform.localPosition.y;
            contentContainer.localPosition = new Vector3(0.0f, Mathf.Abs(bundleWidgetPosY), 0.0f);
        }

        isDoneClearBundle = !hasClearPackBundle;
    }


    #region Button Events
    /// <summary>
    /// Ignored during the clear flow and while a leave is in progress.
    /// </summary>
    void OnCollection()
    {
        if(!isDoneClearBundle)
        {
            return;
        }

        if (isClick)
        {
            return;
        }

        BMSoundHelper.Play("btn_click", false, 1.0f);
        Scene.ShowPopup("CollectionPopup");
    }

    void OnBack()
    {
        if (!isDoneClearBundle)
        {
            return;
        }

        if (isClick)
        {
            return;
        }

        BMSoundHelper.Play("btn_click", false, 1.0f);

        // isClick stays true until the leave callback runs; setting PostScene to MAIN makes the
        // widgets slide out toward +12.
        isClick = true;
        PlaySceneHandler.PostScene = PlaySceneHandler.SCENE.MAIN;
        OnLeavePopupAnimation(() =>
        {
            isClick = false;
            PlaySceneHandler.PopupCloseAndShow("PackagePopup", "MainPopup");
        });
    }

    /// <summary>
    /// Same as OnBack, without the click sound.
    /// </summary>
    void OnEscape() {
        if (!isDoneClearBundle)
        {
            return;
        }
        if (isClick)
        {
            return;
        }
        isClick = true;
        PlaySceneHandler.PostScene = PlaySceneHandler.SCENE.MAIN;
        OnLeavePopupAnimation(() =>
        {
            isClick = false;
            PlaySceneHandler.PopupCloseAndShow("PackagePopup", "MainPopup");
        });
    }
    #endregion
}
