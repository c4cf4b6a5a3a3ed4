/*
 * A popup that Scene opens and closes: OnEnterPopup gets the param of Scene.ShowPopup.
 */
public interface IPopupWnd
{
	void OnEnterPopup(object param);
	void OnLeavePopup();
}
