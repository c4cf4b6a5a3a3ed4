/*
 * Every popup and overlay handler.
 */
public interface IHandlerBase
{
	void DoDataExchange();
}
