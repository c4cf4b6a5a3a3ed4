/*
 * Menu popup that opens either the general how-to-play guide or the extra-word guide on top of
 * itself. It closes itself on the close button or escape, and only the close button plays a click
 * sound.
 */
using UnityEngine;
using TMPro;

public class HowToPlayMenuPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
	Camera cam;
    [SerializeField]
    GameObject curtain;

    #region Unity

    #endregion

    #region Public Method

    public void DoDataExchange()
    {
        //No Impl
    }

    public void OnEnterPopup(object param)
    {
    }

    public void OnLeavePopup()
    {
    }

    #endregion

    #region Private Method
    void OnClose()
    {
        BMSoundHelper.Play("btn_click");
        Scene.ClosePopup("HowToPlayMenuPopup");
    }

    void OnHowToPlay()
    {
        BMSoundHelper.Play("btn_click");
        Scene.ShowPopup("HowToPlayPopup");
    }

    void OnExtraWord()
    {
        BMSoundHelper.Play("btn_click");
        Scene.ShowPopup("HowToExtraWordPopup");
    }

    void OnEscape()
    {
        Scene.ClosePopup("HowToPlayMenuPopup");
    }
    #endregion
}
