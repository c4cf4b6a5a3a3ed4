/*
 * Four-page how-to-play guide with arrow navigation. Entering jumps back to page 0 and refreshes
 * the arrows. Page callbacks keep pageIndex current, and UpdateButton disables the arrow that
 * would step past either end.
 */
using UnityEngine;
using TMPro;

public class HowToPlayPopupHandler : MonoBehaviour, IScrollPage, IHandlerBase, IPopupWnd
{
    /// <summary>
    /// Must match the number of pages so the right arrow turns off on the last page, index 3.
    /// </summary>
    const int PAGECOUNT = 4;

    [SerializeField]
	Camera cam;
    [SerializeField]
    GameObject curtain;
    [SerializeField]
    tk2dUIScrollPage scrollPage;

    [SerializeField]
    tk2dSprite right;

    [SerializeField]
    tk2dSprite left;

    [SerializeField]
    BoxCollider colliderRight;

    [SerializeField]
    BoxCollider colliderLeft;

    int pageIndex = 0;

    #region Unity

    #endregion

    #region Public Method

    public void DoDataExchange()
    {
      //No Impl
    }

    public void OnEnterPopup(object param)
    {
        scrollPage.ChangePage(0, false, 0.5f);
        pageIndex = 0;
        UpdateButton();
    }

    public void OnLeavePopup()
    {

    }

    /// <summary>
    /// The arrows are refreshed only when a page change completes; OnUpdatePage just tracks the
    /// index.
    /// </summary>
    public void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
    {
        this.pageIndex = pageIndex;
        UpdateButton();
    }

    public void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
    {
        this.pageIndex = pageIndex;
    }

    #endregion

    #region Private Method
    void OnClose()
    {
        BMSoundHelper.Play("btn_click");
        Scene.ClosePopup("HowToPlayPopup");
    }

    void OnRight()
    {
        BMSoundHelper.Play("btn_click");
        scrollPage.GoToNextPage();
    }

    void OnLeft()
    {
        BMSoundHelper.Play("btn_click");
        scrollPage.GoToPrevPage();
    }

    void OnEscape()
    {
        Scene.ClosePopup("HowToPlayPopup");
    }

    void UpdateButton()
    {
        Color color = Color.white;
        
        // Disabled arrows are drawn at half alpha and lose their collider, so taps on them are
        // ignored.
        if (pageIndex <= 0)
        {
            color.a = 0.5f;
            left.color = color;
            colliderLeft.enabled = false;
        }
        else
        {
            color.a = 1f;
            left.color = color;
            colliderLeft.enabled = true;
        }
        
        if (pageIndex >= (PAGECOUNT - 1))
        {
            color.a = 0.5f;
            right.color = color;
            colliderRight.enabled = false;
        }
        else
        {
            color.a = 1f;
            right.color = color;
            colliderRight.enabled = true;
        }
    }
    #endregion
}
