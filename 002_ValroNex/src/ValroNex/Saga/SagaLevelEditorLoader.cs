/*
 * Extends SagaInfo with a jump to a match level by number without saving state.
 */
namespace ValroNex.Saga
{
	public interface SagaLevelEditorLoader : SagaInfo
	{
		void GoToMatch3LevelWithoutSavingState(int level);  
	}
}
