/*
 * Loading stages; NotStarted is 0, so it is the default value.
 */
namespace ZenriTec.Screens.Base
{
	public enum AsyncLoadingState
	{
		NotStarted,
		LoadingScreen,
		Done
	}
}
