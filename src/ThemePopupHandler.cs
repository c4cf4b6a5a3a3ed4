/*
 * Shows the theme picker: entering stores the OPEN_THEME key that hides the settings popup's new
 * badge, refreshes the overlay and selects the toggle for the current theme. Choosing a toggle
 * applies its index as the theme straight away.
 */
using UnityEngine;

using PriveLio;

public class ThemePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd 
{
    [SerializeField] private Camera cam;
    [SerializeField] private GameObject curtain;
    [SerializeField] private tk2dUIToggleButtonGroup toggleGroup;

    public void DoDataExchange () 
    {
    }
    
    public void OnEnterPopup(object param)
    {
        PlayerPrefs.SetInt("OPEN_THEME", 1);

        PlayOverlayHandler.OnUpdateUI();

        toggleGroup.SelectedIndex = ThemeHandler.Instance.GetThemeIndex();
    }
    
    
    public void OnLeavePopup()
    {   
    }

    private void OnEscape()
    {
        Scene.ClosePopup("ThemePopup");
    }

    private void OnClose()
    {
        BMSoundHelper.Play("btn_click");
        Scene.ClosePopup("ThemePopup");
    }

    private void ChangeTheme(tk2dUIToggleButtonGroup item)
    {
        ThemeHandler.Instance.SetTheme(item.SelectedIndex);
    }
}
