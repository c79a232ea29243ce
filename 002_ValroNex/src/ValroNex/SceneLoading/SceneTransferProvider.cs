/*
 * A delegate taking a scene name, and a provider with one Transfer call.
 */
namespace ValroNex.SceneLoading
{
	public delegate void OnLoadSceneDelegate(string sceneName);
	
	public interface SceneTransferProvider
	{
		void Transfer();
	}
}
