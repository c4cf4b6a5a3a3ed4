/*
 * A popup with enter and leave animations; the leave animation calls its callback when it ends.
 */
public interface IPopupAnimation
{
	void OnEnterPopupAnimation();
	void OnLeavePopupAnimation(System.Action _callback);
}
