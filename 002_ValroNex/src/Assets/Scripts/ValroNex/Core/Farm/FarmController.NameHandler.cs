/*
 * Gets and sets the name of the farm as a plain string.
 */
namespace ValroNex.Farm
{
	public interface FarmControllerNameHandler
	{
		string GetFarmName();

    void SetFarmName( string farmName );
	}
}
