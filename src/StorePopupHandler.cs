/*
 * Runs the coin store popup. Buying an item locks the scene, hands the item to the store service
 * and, on success, saves the wallet and plays a coin animation from the pressed button's screen
 * position. The isClick flag blocks close, escape and further purchases until the animation ends
 * or the purchase fails. Entering sets the coin display's z offset to -30, and leaving sets it to
 * -3.
 */
using UnityEngine;

using PriveLio;
using PriveLio.Diagnostics;

public class StorePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd 
{
    [SerializeField] private Camera cam;
    [SerializeField] private GameObject curtain;

    /// <summary>
    /// True while a purchase is pending or its coin animation is running; cleared on entry, on
    /// failure and at the end of the animation.
    /// </summary>
    private bool isClick;
    
    public void DoDataExchange () 
    {
    }


    public void OnEnterPopup(object param)
    {
        isClick = false;
        
        PlayOverlayHandler.MoveCoinZ(-30);
    }
    
    

    public void OnLeavePopup()
    {   
        PlayOverlayHandler.MoveCoinZ(-3);
    }

    private void OnClose()
    {   
        if(isClick)
        {
            return;
        }
        
        BMSoundHelper.Play("btn_click");        
        Scene.ClosePopup("StorePopup");
    }

    private void OnEscape()
    {   
        if(isClick)
        {
            return;
        }
        
        Scene.ClosePopup("StorePopup");
    }

    private void OnRestore()
    {   
    }


    private void OnBuy(tk2dUIItem item)
    {
        if(isClick)
        {
            return;
        }

        isClick = true;
                
        UnityEngine.Debug.Log(item.gameObject.name);

        // The button's GameObject name serves as the shop item ID, so renaming a button in the
        // scene changes which item it looks up.
        string id = item.gameObject.name;
        ShopItem sitem = Context.UncleBill.GetShopItemByID(id);        
        Debugger.Assert(sitem != null, "shopitem not found : " + id);
        
        int oldCount = Wallet.GetItemCount("coin");
        // Expected balance after purchase, checked against the wallet on success, counting only
        // the first reward; for example, 120 coins plus a reward of 500 gives 620.
        int itemCount = sitem.rewards[0] != null ? sitem.rewards[0].count : 0;
        int sumCoin = oldCount + itemCount;


        Scene.Lock("Loading");              
        BMSoundHelper.Play("btn_click");

        StoreService.ProcessBuyItem(sitem, (success) =>
        {
            if(success)
            {
                Wallet.Save();
                
                
                
                
                Vector3 sp = cam.WorldToScreenPoint(item.transform.position);
                
                PlayOverlayHandler.CoinAnimation(sp, () => 
                {
                    PlayOverlayHandler.OnUpdateCoin();

                    // The z offset is set again to -30 after the animation, matching the value set
                    // on entry.
                    PlayOverlayHandler.MoveCoinZ(-30);
                    isClick = false;
                }, 3);


                

                if(Store.UncleBill.IsRich)
                    Context.AdManager.Stop();

                int newCoin = Wallet.GetItemCount("coin");
                Debugger.Assert(sumCoin == newCoin, string.Format("StoreService.ProcessBuyItem {0}, {1}, {2}", newCoin, sumCoin, sitem.id));

                // On both paths the scene is unlocked only if it is still locked.
                if(Scene.IsLocked)
                    Scene.Unlock();
            }
            else
            {                
                if(Scene.IsLocked)
                    Scene.Unlock();

                Debugger.Assert(success == true, string.Format("StoreService.ProcessBuyItem fail {0}", sitem.id));

                isClick = false;
            }
        });
    }
}
