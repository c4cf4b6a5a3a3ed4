/*
 * Shows found extra words two per row in a scroll area, above a count text supplied by the caller.
 * OnEnterPopup expects param to be an object array holding the count string first and the word
 * list second; OnLeavePopup returns the pooled rows.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class ExtraWordListPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
    Camera cam;
    [SerializeField]
    GameObject curtain;
    [SerializeField]
    tk2dUIScrollableArea scrollableArea;

    [SerializeField]
    TextMeshPro collectCount;

    [SerializeField]
    Transform contents;

    /// <summary>
    /// Rows taken from the pool; OnLeavePopup abandons each one and clears the list.
    /// </summary>
    readonly List<GameObject> extraWordList = new List<GameObject>();

    #region Unity

    #endregion

    #region Public Method

    public void DoDataExchange()
    {
        //No Impl
    }

    public void OnEnterPopup(object param)
    {
        object[] objs = param as object[];

        this.collectCount.text = objs[0] as string;

        List<string> extraWords = objs[1] as List<string>;
        if (extraWords != null)
        {
            GameObject item = null;
            ExtraWordWidget widget = null;
            for (int i = 0; i < extraWords.Count; ++i)
            {
				// Even indexes start a new row and fill its first slot; the next odd index fills
				// the second slot of that same widget. Row y is i * -0.5, so rows sit one unit
				// apart: i = 0 at 0, i = 2 at -1.
				if(i%2 == 0)
                {
                    item = BMPool.GetItem("ExtraWord", contents.transform);
                    if (item != null)
                    {
                        widget = item.GetComponent<ExtraWordWidget>();
                        item.transform.localPosition = new Vector3(0f, (i*-0.5f), -1f);
                        item.transform.localScale= Vector3.one;
                        item.transform.eulerAngles = Vector3.zero;
                        extraWordList.Add(item);
                    }

                    if (widget != null)
                    {
                        widget.SetText1(extraWords[i]);
                    }
                }
                else
                {
                    widget.SetText2(extraWords[i]);
                }
            }

            // Half a unit per word, so 5 words in 3 rows give a length of 2.5.
            scrollableArea.ContentLength = extraWords.Count * 0.5f;
        }
    }

    public void OnLeavePopup()
    {
        for (int i = 0; i < extraWordList.Count; ++i)
        {
            BMPool.Abandon(extraWordList[i]);
        }

        extraWordList.Clear();
    }

    #endregion

    #region Private Method
    void OnClose()
    {
        BMSoundHelper.Play("btn_click");
        Scene.ClosePopup("ExtraWordListPopup");
    }

    void OnEscape()
    {
        Scene.ClosePopup("ExtraWordListPopup");
    }
    #endregion
}
