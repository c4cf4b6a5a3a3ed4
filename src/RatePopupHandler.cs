/*
 * Drives a rating popup as a small state machine over four groups of scene objects. On entry it
 * shows the thanks group when the parameter is the string "thanks", and otherwise the having-fun
 * question. Button handlers branch on curState and move between states through UpdateUI, which
 * hides every group before showing the one for the new state. A yes answer leads to the rate
 * group; no, close or escape lead to the feedback group, and confirming in either of those saves a
 * flag under OPEN_RATE and moves to thanks. For the parameter values Egg, Cinnamon or Cloves,
 * answers also log an event keyed by that value.
 */
using UnityEngine;

public class RatePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd 
{
    /// <summary>
    /// Each state matches one of the object arrays below, and curState decides what each button
    /// handler does.
    /// </summary>
    enum STATE
    {
        RATE,
        THANKS,
        HAVINGFUN,
        FEEDBACK
    }

    [SerializeField] private Camera cam;
    [SerializeField] private GameObject curtain;
    [SerializeField] private GameObject[] rate;
    [SerializeField] private GameObject[] thanks;
    [SerializeField] private GameObject[] havingfun;
    [SerializeField] private GameObject[] feedback;


    /// <summary>
    /// Set only through UpdateUI; several handlers ignore every state they do not list, so their
    /// button does nothing there.
    /// </summary>
    private STATE curState;

    /// <summary>
    /// Raw popup parameter kept after entry so the answer handlers can build event keys from it;
    /// null when the parameter is not a string.
    /// </summary>
    private string data;

    /// <summary>
    /// Public PlayerPrefs key set to 1 once the player confirms in the rate or feedback state.
    /// </summary>
    public static readonly string OPEN_RATE = "OPEN_RATE";

    public void DoDataExchange () 
    {
    }
    
    public void OnEnterPopup(object param)
    {
        data = param as string;

        // Null, empty or any string other than "thanks" all open on the having-fun question; only
        // "thanks" jumps straight to the thank-you group.
        if(string.IsNullOrEmpty(data))
        {
            UpdateUI(STATE.HAVINGFUN);
        }
        else if(data.Equals("thanks"))
        {
            UpdateUI(STATE.THANKS);
        }
        else
        {
            UpdateUI(STATE.HAVINGFUN);
        }
    }
    
    
    public void OnLeavePopup()
    {   
    }

    private void UpdateUI(STATE _state)
    {
        curState = _state;

        // Hiding all four groups first means only the new state's objects end up active; otherwise
        // objects from the previous state would stay on screen.
        CloseAll();

        GameObject[] objs = null;
        switch(_state)
        {
        case STATE.RATE:
            objs = rate;
            break;
        case STATE.FEEDBACK:
            objs = feedback;
            break;
        case STATE.THANKS:
            objs = thanks;
            break;
        case STATE.HAVINGFUN:
                objs = havingfun;
                break;
        default:
            objs = rate;
            break;
        }

        for(int i = 0; i < objs.Length; ++i)
        {
            objs[i].SetActive(true);
        }
    }

    private void CloseAll()
    {
        for(int i = 0; i < rate.Length; ++i)
        {
            rate[i].SetActive(false);
        }   

        for(int i = 0; i < feedback.Length; ++i)
        {
            feedback[i].SetActive(false);
        }

        for(int i = 0; i < thanks.Length; ++i)
        {
            thanks[i].SetActive(false);
        }

        for(int i = 0; i < havingfun.Length; ++i)
        {
            havingfun[i].SetActive(false);
        }
    }

    private void OnEscape()
    {
        // Escape in the having-fun state counts as a negative answer and moves to feedback instead
        // of closing; in every other state it closes the popup.
        if(curState == STATE.HAVINGFUN)
        {
            if(!string.IsNullOrEmpty(data))
            {
                if(data.Equals("Egg") || data.Equals("Cinnamon") || data.Equals("Cloves"))
                {
                    // Example: data "Cinnamon" gives the key "Cinnamon_RATE_NEGATIVE", logged with
                    // a value of 1.
                    string key = string.Format("{0}_RATE_NEGATIVE", data);
                    DWATTHelper.logEvent(key, 1);
                }
            }

            UpdateUI(STATE.FEEDBACK);
        }
        else
        {
            Scene.ClosePopup("RatePopup");      
        }
    }

    /// <summary>
    /// Same flow as OnEscape, with the click sound added.
    /// </summary>
    private void OnClose()
    {
        BMSoundHelper.Play("btn_click");

        if(curState == STATE.HAVINGFUN)
        {
            if(!string.IsNullOrEmpty(data))
            {
                if(data.Equals("Egg") || data.Equals("Cinnamon") || data.Equals("Cloves"))
                {
                    string key = string.Format("{0}_RATE_NEGATIVE", data);
                    DWATTHelper.logEvent(key, 1);
                }
            }
            
            UpdateUI(STATE.FEEDBACK);
        }
        else
        {
            Scene.ClosePopup("RatePopup");      
        }
    }


    private void OnSure()
    {   
        BMSoundHelper.Play("btn_click");

        // PlayerPrefs.Save writes the flag to disk right away rather than waiting for the
        // application to quit.
        if(curState == STATE.RATE)
        {
            // 평점 활성화
            PriveLio.Store.UncleBill.OpenStore();

            PlayerPrefs.SetInt(OPEN_RATE, 1);
            PlayerPrefs.Save();

            UpdateUI(STATE.THANKS);
        }
        else if(curState == STATE.FEEDBACK)
        {
            // Builds a help-page address whose query carries the ADID value, the app ID with
            // spaces removed, the bundle version and the platform name, then opens it outside the
            // app.
            string adid = PriveLio.Profile.ADID;
            string appVersion = PriveLio.NativeInterface.GetBundleVersion();
            string os = Application.platform.ToString();
            string appID = PriveLio.Context.BMPlatform.appID.Replace(" ", string.Empty);
            string url = string.Format("http://help.example/new/?adid={0}&appid={1}&app_version={2}&os={3}", adid, appID, appVersion, os);
            
            PriveLio.Platform.SetRecoverPoint("support");           
            Application.OpenURL(url); 
            
            PlayerPrefs.SetInt(OPEN_RATE, 1);
            PlayerPrefs.Save();
            
            UpdateUI(STATE.THANKS);
        }
    }

    private void OnNoThanks()
    {
        BMSoundHelper.Play("btn_click");

        // Declining closes the popup only from the rate or feedback state; in the other states
        // this button does nothing.
        if(curState == STATE.RATE)
        {
            Scene.ClosePopup("RatePopup");
        }
        else if(curState == STATE.FEEDBACK)
        {
            Scene.ClosePopup("RatePopup");
        }
    }

    private void OnOK()
    {   
        BMSoundHelper.Play("btn_click");
        Scene.ClosePopup("RatePopup");
    }

    private void OnYes()
    {     
        BMSoundHelper.Play("btn_click");

        // A yes answer logs the positive key for the listed values, for example
        // "Egg_RATE_POSITIVE", and moves on to the rate group.
        if(curState == STATE.HAVINGFUN)
        {
            if(!string.IsNullOrEmpty(data))
            {
                if(data.Equals("Egg") || data.Equals("Cinnamon") || data.Equals("Cloves"))
                {
                    string key = string.Format("{0}_RATE_POSITIVE", data);
                    DWATTHelper.logEvent(key, 1);
                }
            }
        
            UpdateUI(STATE.RATE);
        }
    }
    
    private void OnNotReally()
    {   
        BMSoundHelper.Play("btn_click");
        
        // A no answer logs the same negative key as close and escape do, then moves to feedback.
        if(curState == STATE.HAVINGFUN)
        {
            if(!string.IsNullOrEmpty(data))
            {
                if(data.Equals("Egg") || data.Equals("Cinnamon") || data.Equals("Cloves"))
                {
                    string key = string.Format("{0}_RATE_NEGATIVE", data);
                    DWATTHelper.logEvent(key, 1);
                }
            }
        
            UpdateUI(STATE.FEEDBACK);
        }
    }
}
