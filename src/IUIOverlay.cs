/*
 * The overlay that stays above every screen; PlaySceneHandler enters it again on each screen switch.
 */
public interface IUIOverlay
{
	void OnEnterUIOverlay(object param);
	void OnLeaveUIOverlay();
}
