/*
 * Runs the settings popup. On entry it shows one of two groups of settings, depending on whether
 * the parameter is "PlayPopup", and copies the stored sound, music and notification values into
 * their toggles. The toggle handlers flip the stored value itself rather than reading the button,
 * so button and value stay in step because entry copies the values in. Home and Quit close the
 * popup with a two-element array of the button name and the popup name recorded at entry, which
 * OnLeavePopup clears.
 */
using UnityEngine;

public class SettingPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd 
{
    /// <summary>
    /// PlayerPrefs key for the notification setting: 1 means on, 0 off, and a missing key is read
    /// as 1.
    /// </summary>
    public const string NOTI_SET = "NOTI_SET";


	[SerializeField] private Camera cam;
    [SerializeField] private GameObject curtain;
    
    [SerializeField] private tk2dUIToggleButton[] sound;
    [SerializeField] private tk2dUIToggleButton[] bgm;
    [SerializeField] private tk2dUIToggleButton[] noti;
    [SerializeField] private GameObject[] playSettings;
    [SerializeField] private GameObject[] otherSettings;
    [SerializeField] private RenderTextureCamera renderTextureCamera;

    [SerializeField] private GameObject[] themeNewBadge;


    /// <summary>
    /// Name of the popup that opened this one, taken from the entry parameter; null if that
    /// parameter is not a string.
    /// </summary>
    private string currentPopupName;

    public void DoDataExchange () 
    {
    }
    
    public void OnEnterPopup(object param)
    {
        currentPopupName = param as string;

        // Both groups are hidden first so only the group chosen below is left showing.
        for(int i = 0; i < playSettings.Length; ++i)
        {
            playSettings[i].SetActive(false);
        }

        for(int i = 0; i < otherSettings.Length; ++i)
        {
            otherSettings[i].SetActive(false);
        }

        if(currentPopupName.Equals("PlayPopup"))
        {
            for(int i = 0; i < playSettings.Length; ++i)
            {
                playSettings[i].SetActive(true);
            }
        }
        else
        {
            for(int i = 0; i < otherSettings.Length; ++i)
            {
                otherSettings[i].SetActive(true);
            }
        }

        // 옵션정보갱신
        for(int i = 0; i < sound.Length; ++i)
        {
            sound[i].IsOn = BMSoundHelper.EnableSFX;
        }
        
        for(int i = 0; i < bgm.Length; ++i)
        {
            bgm[i].IsOn = BMSoundHelper.EnableBGM;
        }

        // The default of 1 means notifications count as on until the player first turns them off.
        int noti_set = PlayerPrefs.GetInt(NOTI_SET, 1);
        for(int i = 0; i < noti.Length; ++i)
        {
            noti[i].IsOn = noti_set == 1 ? true : false;
        }

        for(int i = 0; i < themeNewBadge.Length; ++i)
        {
            // The badge shows until the OPEN_THEME key exists; the theme popup sets that key on
            // entry, so the badge stops appearing after the theme popup is first opened.
            themeNewBadge[i].SetActive(!PlayerPrefs.HasKey("OPEN_THEME"));
        }   
    }
    
    
    public void OnLeavePopup()
    {   
        currentPopupName = string.Empty;
    }


    private void OnSound()
    {
        // Flips the stored effects setting; the toggle button's own state is not read here.
        BMSoundHelper.EnableSFX = !BMSoundHelper.EnableSFX;
        BMSoundHelper.Play("btn_click");
    }

    private void OnBGM()
    {
        BMSoundHelper.EnableBGM = !BMSoundHelper.EnableBGM;
        BMSoundHelper.Play("btn_click");

        // Only turning music on calls PlayBGM; the off case makes no call here.
        if(BMSoundHelper.EnableBGM == true)
        {
            PlaySceneHandler.PlayBGM();
        }
    }

    private void OnNoti()
    {
        int noti_set = PlayerPrefs.GetInt(NOTI_SET, 1);
        // Toggles between 0 and 1; with the key missing, the read gives 1 and the write stores 0.
        PlayerPrefs.SetInt(NOTI_SET, noti_set == 1 ? 0 : 1);
        PlayerPrefs.Save();
        
        BMSoundHelper.Play("btn_click");

        // Reads the value just written: 1 registers the daily push, and 0 logs the event below and
        // then removes all pushes.
        if(PlayerPrefs.GetInt(NOTI_SET, 1) == 1)
        {
            LocalPushNotification.RegisterDailyPush();
        }
        else
        {
            // Logs the name of the player's current pack, the last one once every pack is cleared,
            // when notifications are turned off.
            DWATTHelper.logEvent("NOTI_OFF", new object[] { DataContainer<Data.Root>.Data.packs[Mathf.Min(DataContainer<Data.Root>.Data.gameData.record.currentPackIndex, DataContainer<Data.Root>.Data.packs.Length - 1)].name });
            LocalPushNotification.RemoveAllPush();
        }
    }

    private void OnHome()
    {           
        // param[0] = button name
        // param[1] = opened popup name
        object[] param = {"HOME", currentPopupName};
        
        Scene.ClosePopup("SettingPopup", param);
            
        BMSoundHelper.Play("btn_click");
    }
    
    private void OnClose()
    {
        BMSoundHelper.Play("btn_click");
        Scene.ClosePopup("SettingPopup");
    }

    private void OnQuit()
    {
        BMSoundHelper.Play("btn_click");

        // Same payload shape as OnHome, with "QUIT" as the button name.
        object[] parm = { "QUIT", currentPopupName };

        Scene.ClosePopup("SettingPopup", parm);
    }

    private void OnTheme()
    {
        BMSoundHelper.Play("btn_click");

        // The badge is hidden right away, and the theme popup sets OPEN_THEME, so the next entry
        // here keeps it hidden too.
        for(int i = 0; i < themeNewBadge.Length; ++i)
        {
            themeNewBadge[i].SetActive(false);
        }

        Scene.ShowPopup("ThemePopup");
    }

    private void OnRate()
    {
        BMSoundHelper.Play("btn_click");
        PriveLio.Store.UncleBill.OpenStore();
    }

    private void OnHowToPlay()
    {
        BMSoundHelper.Play("btn_click");
        Scene.ShowPopup("HowToPlayMenuPopup");
    }
    
    private void OnAskFriends()
    {
        BMSoundHelper.Play("btn_click");

            
        // The capture is 400 pixels high, with its width scaled by the camera aspect; for an
        // aspect of about 1.778, the width is (int)711.1 = 711.
        renderTextureCamera.height = 400;
        renderTextureCamera.width = (int)(400 * cam.aspect);

        Texture2D imageData = renderTextureCamera.BuildTexture2D();
            
                
        // If no texture is built, the share sheet is not shown.
        if(imageData == null)
        {
            return;
        }


        PriveLio.BMTool.ConvertToNonTransparent(imageData);
            
        string caption = "Check my word cookies!";
        string url = "#WordcookiesCross";
        // OnCloseShare is the callback and ignores its result.
        PriveLio.NativeInterface.ShowShare( caption, url, imageData, OnCloseShare);
    }

    private void OnCloseShare(bool result)
    {
    }

    private void OnEscape()
    {
        Scene.ClosePopup("SettingPopup");
    }
}
