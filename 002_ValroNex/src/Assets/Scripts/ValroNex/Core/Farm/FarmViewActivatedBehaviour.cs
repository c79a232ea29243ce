/*
 * A single Activate call that the indicator, resource, visibility and zoom handler interfaces all
 * extend.
 */
namespace ValroNex.Farm
{
	public interface FarmViewActivatedBehaviour
	{
    void Activate();
	}
}
