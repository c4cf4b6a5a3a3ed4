/*
 * Fills a scrollable three-column grid with pooled boxes, one per pack bundle. Each box is marked
 * cleared or not, the last row is padded with coming-soon boxes, and a cleared/total counter is
 * shown. On entry, Init returns every placed box to the pool and resets the scroll, and then
 * CreateItem rebuilds the grid from the shared bundle data. Leaving the popup runs Init again, so
 * no boxes stay out of the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Data;

public class CollectionPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
	Camera cam;
    [SerializeField]
    GameObject curtain;
    [SerializeField]
    tk2dUIScrollableArea scrollArea;
    [SerializeField]
    Transform contents;
    [SerializeField]
    TextMeshPro text;

    /// <summary>
    /// Every box CreateItem places must be added here, because Init gives back only the boxes in
    /// this list.
    /// </summary>
    List<CollectionBoxWidget> widgetList = new List<CollectionBoxWidget>();

    #region Unity

    #endregion

    #region Public Method

    public void DoDataExchange()
    {
      //No Impl
    }

    public void OnEnterPopup(object param)
    {
        Init();
        CreateItem();
    }

    public void OnLeavePopup()
    {
        Init();
    }

    #endregion

    #region Private Method
    void OnClose()
    {
        BMSoundHelper.Play("btn_click");
        Scene.ClosePopup("CollectionPopup");
    }

    void OnEscape()
    {
        Scene.ClosePopup("CollectionPopup");
    }

    private void Init()
    {
        if (widgetList != null)
        {
            for (int i = 0; i < widgetList.Count; i++)
            {
                BMPool.Abandon(widgetList[i].gameObject);
            }
            widgetList.Clear();
        }

        scrollArea.Value = 0f;
        contents.localPosition = Vector3.zero;
    }

    private void CreateItem()
    {
        GameObject item = null;
        CollectionBoxWidget widget = null;

        int clearCount = 0;

        // Index i goes to column i % 3 (x = -3, 0 or 3) and row i / 3 (y = -4.5 per row); for
        // example, i = 4 lands at (0, -4.5).
        for (int i = 0; i < DataContainer<Data.Root>.Data.packBundle.bundlenames.Length; i++)
        {
            widget = null;
            item = BMPool.GetItem("CollectionBox", contents);
            // If the pool gives no item, this bundle gets no box.
            if (item != null)
            {
                //3 - 4.5
                item.transform.localPosition = new Vector3(-3f + (i % 3) * 3f, -(i / 3) * 4.5f, 0f);
                item.transform.localScale = Vector3.one;
                item.transform.eulerAngles = Vector3.zero;

                widget = item.GetComponent<CollectionBoxWidget>();
            }

            if (widget != null)
            {
                // With lastClearBundle = 2, bundles 0, 1 and 2 count as cleared and clearCount
                // ends at 3.
                bool isClear = (i <= DataContainer<Data.Root>.Data.packBundle.record.lastClearBundle);
                if (isClear) ++clearCount;
                widget.SetInfo(DataContainer<Data.Root>.Data.packBundle.bundlenames[i], isClear);

                widgetList.Add(widget);
            }
        }

        //마지막줄이 가득차지 않을경우 Coming Soon 표시
        int remain = DataContainer<Data.Root>.Data.packBundle.bundlenames.Length % 3;
        if (remain > 0)
        {
            // With 7 bundles, remain is 1, so two filler boxes take indices 7 and 8, filling
            // columns 1 and 2 of the third row.
            int createCount = 3 - remain;
            for (int i = 0; i < createCount; ++i)
            {
                int index = DataContainer<Data.Root>.Data.packBundle.bundlenames.Length + i;

                widget = null;
                item = BMPool.GetItem("CollectionBox", contents);
                if (item != null)
                {
                    //3 - 4.5
                    item.transform.localPosition = new Vector3(-3f + (index % 3) * 3f, -(index / 3) * 4.5f, 0f);
                    item.transform.localScale = Vector3.one;
                    item.transform.eulerAngles = Vector3.zero;

                    widget = item.GetComponent<CollectionBoxWidget>();
                }

                if (widget != null)
                {
                    widget.SetComingSoon();
                    widgetList.Add(widget);
                }
            }
        }

        // Bounds are measured only after all boxes, fillers included, are placed, so the scroll
        // length covers the whole grid.
        Bounds bound = Scene.GetRenderBound(contents.gameObject);

        scrollArea.ContentLength = bound.size.y;


        // The total is padded to two digits, so 3 cleared of 7 shows as 3/07.
        text.text = string.Format("{0}/{1:D2}", clearCount, DataContainer<Data.Root>.Data.packBundle.bundlenames.Length);
    }

    #endregion
}
