/*
 * Shows the reward popup for a bundle of packs that has just been completed. OnEnterPopup resets
 * the layout through Init, sets the collection sprite and title from the bundle name passed in,
 * and starts Animation, which scales in the sprite and shine and switches on the sparkle objects.
 * The second element of the parameter array is a screen point; ClaimAnimation converts it to world
 * space, flies the sprite there while body, top and bottom slide down, and then closes the popup.
 * The isAnimation flag is set while either sequence runs, and each button handler returns early
 * while it is set. OnShare renders the popup to a texture and passes it to the native share call.
 */
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

using TMPro;

using PriveLio;
using PriveLio.Context;
using Newtonsoft.Json;

public class PackageClearPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField] Camera cam = null;
    [SerializeField] GameObject curtain = null;

    [SerializeField] GameObject background = null;
    [SerializeField] tk2dSprite img_collection = null;
    [SerializeField] GameObject shine = null;
    [SerializeField] GameObject shineCharge = null;
    [SerializeField] GameObject fanfare = null;

    [SerializeField] GameObject body = null;
    [SerializeField] GameObject top = null;
    [SerializeField] GameObject bottom = null;

    [SerializeField] GameObject[] shines = null;

    [SerializeField] TextMeshPro patissier = null;
    [SerializeField] RenderTextureCamera renderTextureCamera = null;

    /// <summary>
    /// Holds the screen point received in OnEnterPopup; ClaimAnimation overwrites it with the
    /// world-space result, so it is a screen point only until a claim starts.
    /// </summary>
    Vector3 targetPos = Vector3.zero;

    bool isOpen = false;
    /// <summary>
    /// True from the moment a sequence is played until its OnComplete runs.
    /// </summary>
    bool isAnimation = false;

    #region Handler Events
    public void DoDataExchange() { }

    public void OnEnterPopup(object param) { 
        // Init runs first so that scales start at zero and the sparkles are hidden before the
        // scale-in tweens play.
        Init();

        BMSoundHelper.Play("fanfare", false, 1.0f);

        // Expects { bundle name string, Vector3 screen position }; a null array, or one with fewer
        // than two elements, throws below.
        object [] param_array = param as object[];

        string bundleName = param_array[0] as string; 

        // The sprite name is the lowercased bundle name, so "Classic" selects "classic".
        img_collection.spriteName = bundleName.ToLower();

        targetPos = (Vector3)param_array[1];

        // Puts back the positions that a previous ClaimAnimation moved to the target point.
        img_collection.transform.localPosition = new Vector3(0.0f, 0.0f, -3.0f);
        shine.transform.localPosition = Vector3.zero;

        // Walks the cumulative pack counts to find the bundle that holds currentPackIndex: with
        // counts {5, 5} and index 7, last reaches 10 at i1 = 1, and 9 >= 7 selects bundlenames[1].
        int last = 0;
        string bundle = string.Empty;
        for (int i1 = 0; i1 < DataContainer<Data.Root>.Data.packBundle.bundlecount.Length; ++i1)
        {
            last += DataContainer<Data.Root>.Data.packBundle.bundlecount[i1];
            if (last - 1 >= DataContainer<Data.Root>.Data.gameData.record.currentPackIndex)
            {
                bundle = DataContainer<Data.Root>.Data.packBundle.bundlenames[i1];
                break;
            }
        }
        // OnShare later strips the period from this text to build its share message.
        patissier.text = string.Format("{0} Patissier.", bundleName);

        isOpen = true;

        Animation();
    }

    public void OnLeavePopup() { 
        Init();
        isOpen = false;
        shineCharge.SetActive(false);
    }
    #endregion

    #region Button Events
    /// <summary>
    /// Claim, close and escape all end in ClaimAnimation, which closes the popup when its sequence
    /// completes; escape differs only in playing no click sound.
    /// </summary>
    void OnClaim()
    {
        
        if(isAnimation)
        {
            return;
        }
        BMSoundHelper.Play("btn_click", false, 1.0f);
        ClaimAnimation();
    }

    void OnEscape()
    {
        if(isAnimation)
        { 
            return;
        }

        ClaimAnimation();
    }

    void OnClose()
    {
        if(isAnimation)
        {
            return;
        }

        BMSoundHelper.Play("btn_click", false, 1.0f);
        ClaimAnimation();
    }

    void OnShare()
    {
        if(isAnimation)
        {
            return;
        }

        BMSoundHelper.Play("btn_click", false, 1.0f);

        // The capture height is fixed at 400 pixels and the width follows the camera aspect, so a
        // 1.5 aspect gives 600; the cast drops any fraction.
        renderTextureCamera.height = 400;
        renderTextureCamera.width = (int)(400 * this.cam.aspect);

        Texture2D texture = renderTextureCamera.BuildTexture2D();

        // Nothing is shared if the capture returned no texture.
        if(texture == null)
        {
            return;
        }

        BMTool.ConvertToNonTransparent(texture);

        string caption = "Certificate from WordCookies Cross";
        string patissierTitle = patissier.text;
        // Removes every period, so "Classic Patissier." appears as "Classic Patissier" in the
        // message.
        patissierTitle = patissierTitle.Replace(".", string.Empty);
        string message = string.Format("Congratulation for your {0} completion! \n #WordcookiesCross", patissierTitle);

        NativeInterface.ShowShare(caption, message, texture, OnCloseShare);
    }

    void OnCloseShare(bool result)
    {
    }
    #endregion

    // Custom
    void ClaimAnimation()
    {
        // Clears isAnimation and closes this popup by name once the fly-out and the trailing
        // interval have both finished.
        TweenDelegate.TweenCallback OnComplete_claim = () =>
        {
            isAnimation = false;
            Scene.ClosePopup("PackageClearPopup");
        };

        // Hides the sparkles and background as the sequence starts, so only the sprite and panels
        // are seen moving.
        TweenDelegate.TweenCallback OnStart_claim = () =>
        {
           for(int i0 = 0; i0 < shines.Length; ++i0)
            {
                shines[i0].SetActive(false);
            }

            background.SetActive(false);
        };

        Sequence seq = new Sequence(new SequenceParms().Id("packclearclaim").OnStart(OnStart_claim).OnComplete(OnComplete_claim));

        // ScreenToWorldPoint takes targetPos.z as the distance from the camera; the result's z is
        // then replaced with -30.
        targetPos = cam.ScreenToWorldPoint(targetPos);
        targetPos = new Vector3(targetPos.x, targetPos.y, -30.0f);
        // The path ends at the target and passes just before it through a point offset by -0.1 in
        // x and +0.1 in y; the move takes 0.8 s.
        Vector3[] path = new Vector3[]
        {
            new Vector3(targetPos.x - 0.1f, targetPos.y + 0.1f, targetPos.z),
            targetPos
        };
        TweenParms parms = new TweenParms().Prop("position", new PlugVector3Path(path, PathType.Linear));
        seq.Insert(0.0f, HOTween.To(img_collection.transform, 0.8f, parms));

        parms = new TweenParms().Prop("localScale", Vector3.one * 0.6f);
        seq.Insert(0.0f, HOTween.To(img_collection.transform, 0.8f, parms));

        // One parms object drives three tweens, so body, top and bottom all slide to local y -30
        // together.
        parms = new TweenParms().Prop("localPosition", new Vector3(0.0f, -30.0f, 0.0f));
        seq.Insert(0.0f, HOTween.To(body.transform, 0.8f, parms));
        seq.Insert(0.0f, HOTween.To(top.transform, 0.8f, parms));
        seq.Insert(0.0f, HOTween.To(bottom.transform, 0.8f, parms));

        seq.InsertCallback(0.0f, () =>
        {
            shine.SetActive(false);
        });
        // At 0.8 s, when the sprite arrives, the shine reappears at half scale on the target,
        // offset by +0.1 in z.
        seq.InsertCallback(0.8f, () =>
        {
            shine.transform.position = new Vector3(targetPos.x, targetPos.y, targetPos.z + 0.1f);
            shine.transform.localScale = Vector3.one * 0.5f;
            shine.SetActive(true);
        });

        // The one-second interval follows the 0.8 s tweens, so the popup closes about 1.8 s after
        // the claim.
        seq.AppendInterval(1.0f);

        isAnimation = true;
        seq.Play();
    }

    /// <summary>
    /// Puts every piece back in its pre-animation state: the sparkles and shine are hidden, the
    /// panels sit at their local origin, the background is on, the fanfare is off, and the sprite
    /// and shine have zero scale so that Animation can grow them; shineCharge is left alone here,
    /// and only OnLeavePopup turns it off.
    /// </summary>
    void Init()
    {
        for(int i0 = 0; i0 < shines.Length; ++i0)
        {
            shines[i0].SetActive(false);
        }
        shine.SetActive(false);
        body.transform.localPosition = Vector3.zero;
        top.transform.localPosition = Vector3.zero;
        bottom.transform.localPosition = Vector3.zero;
        
        background.SetActive(true);
        fanfare.SetActive(false);

        shine.transform.localScale = Vector3.zero;
        img_collection.transform.localScale = Vector3.zero;
    }

    void Animation()
    {
        TweenDelegate.TweenCallback OnComplete_packclear = () =>
        {
            isAnimation = false;
        };

        Sequence seq = new Sequence(new SequenceParms().Id("packclear").OnComplete(OnComplete_packclear));

        // Timeline: shineCharge turns on at 0.2 s; at 0.7 s the sprite scales to 1.4 and the shine
        // to 1.0 over 0.2 s while the sparkles and fanfare switch on, so the sequence ends near
        // 0.9 s.
        seq.InsertCallback(0.2f, () =>
           {
               shineCharge.SetActive(true);
           });

        TweenParms parms = new TweenParms().Prop("localScale", Vector3.one * 1.4f);
        seq.Insert(0.7f, HOTween.To(img_collection.transform, 0.2f, parms));
        parms = new TweenParms().Prop("localScale", Vector3.one * 1.0f);
        seq.Insert(0.7f, HOTween.To(shine.transform, 0.2f, parms));

        seq.InsertCallback(0.7f, () =>
        {
            for(int i0 = 0; i0 < shines.Length; ++i0)
            {
                shines[i0].SetActive(true);
            }

            fanfare.SetActive(true);
        });

        isAnimation = true;
        seq.Play();
    }
}
