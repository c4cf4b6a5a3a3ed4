/*
 * Confirmation popup for leaving the app: its title names the player after the bundle they are in,
 * stay, close and escape just close the popup, and quit ends the application.
 */
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

using TMPro;

using PriveLio;
using PriveLio.Context;

public class QuitPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField] Camera cam = null;
    [SerializeField] GameObject curtain = null;
    [SerializeField] TextMeshPro title = null;

    #region Handler Events
    public void DoDataExchange() { }

    /// <summary>
    /// Finds the bundle holding currentPackIndex the same way as the package popups; past the last
    /// level the player is named after the last bundle.
    /// </summary>
    public void OnEnterPopup(object param) {
        int last = 0;
        // Default for an index beyond every cumulative count: counts {5, 5} with currentPackIndex
        // 12 never match, so the last name stays.
        string bundle = DataContainer<Data.Root>.Data.packBundle.bundlenames[DataContainer<Data.Root>.Data.packBundle.bundlenames.Length - 1];
        for (int i1 = 0; i1 < DataContainer<Data.Root>.Data.packBundle.bundlecount.Length; ++i1)
        {
            last += DataContainer<Data.Root>.Data.packBundle.bundlecount[i1];
            if (last - 1 >= DataContainer<Data.Root>.Data.gameData.record.currentPackIndex)
            {
                bundle = DataContainer<Data.Root>.Data.packBundle.bundlenames[i1];
                break;
            }
        }
        title.text = string.Format("{0} Patissier!", bundle);
    }

    public void OnLeavePopup() { }
    #endregion

    #region Button Events
    /// <summary>
    /// Closes the popup without the click sound.
    /// </summary>
    void OnEscape()
    {
        Scene.ClosePopup("QuitPopup");
    }

    void OnClose()
    {
        BMSoundHelper.Play("btn_click", false, 1.0f);
        Scene.ClosePopup("QuitPopup");
    }

    void OnStay()
    {
        BMSoundHelper.Play("btn_click", false, 1.0f);
        Scene.ClosePopup("QuitPopup");
    }

    void OnQuit()
    {
        BMSoundHelper.Play("btn_click", false, 1.0f);
        // Application.Quit has no effect in the Unity editor.
        Application.Quit();
    }
    #endregion
}
