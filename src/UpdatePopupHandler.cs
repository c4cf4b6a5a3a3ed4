/*
 * A popup whose close, escape and OK handlers each close "UpdatePopup"; close and OK also play a
 * click sound.
 */
using UnityEngine;
using PriveLio;

public class UpdatePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField]
	private Camera cam;
	[SerializeField]
	private GameObject curtain;

	/// <summary>
	/// Public statics with no other use in this class.
	/// </summary>
	public static string UPDATE_KEY = "UPDATE_KEY";
	public static int UpdateNum = 1;

	public void DoDataExchange ()
	{

	}

	public void OnEnterPopup (object param)
	{

	}

	public void OnLeavePopup ()
	{

	}

	private void OnEscape ()
	{
		Scene.ClosePopup("UpdatePopup");
	}

	private void OnClose()
	{
		BMSoundHelper.Play("btn_click");
		Scene.ClosePopup("UpdatePopup");
	}
	
	private void OnOK()
	{
		BMSoundHelper.Play("btn_click");
		Scene.ClosePopup("UpdatePopup");
	}
}
