/*
 * Two-page guide paged with left and right arrows. Entry resets the page index to 0, the scroll
 * page callbacks keep it updated, and UpdateButton dims and disables whichever arrow would step
 * past the first or last page.
 */
using UnityEngine;
using TMPro;

public class HowToExtraWordPopupHandler : MonoBehaviour, IScrollPage, IHandlerBase, IPopupWnd
{
    const int PAGECOUNT = 2;
    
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
    /// A finished page change records the index and refreshes the arrows; OnUpdatePage only records
    /// it.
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
        Scene.ClosePopup("HowToExtraWordPopup");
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
        Scene.ClosePopup("HowToExtraWordPopup");
    }

    void UpdateButton()
    {
        Color color = Color.white;
        
        // At an end, the arrow drops to half alpha and its collider is disabled so it ignores
        // taps; otherwise it is fully opaque and clickable.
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
        
        // With PAGECOUNT 2, the right arrow is disabled on page index 1.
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
