/*
 * Read access to the saga's proceed level.
 */
namespace ValroNex.Saga
{
	public interface SagaInfo
	{
		int ProceedLevel { get; }  
	}
}
