/*
 * Holds a nullable level number; the constructor always supplies a non-null value.
 */
namespace ValroNex.Saga
{
  public class SagaState
  {
    public int? proceedLevel;
    public SagaState(int proceedLevel)
    {
      this.proceedLevel = proceedLevel;
    }
  }
}
