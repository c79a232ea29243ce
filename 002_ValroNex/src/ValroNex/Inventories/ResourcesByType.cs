/*
 * One call that fills two caller lists, simple and extra resource items; both go by ref, so an
 * implementation may replace either list.
 */
using System.Collections.Generic;
using ValroNex.Farm.Barn;

namespace ValroNex.Inventories
{
	public interface ResourcesByType <K>
	{
		void GetResources(ref List<ResourceItem> simple, ref List<ResourceItem> extra);
	}
}
