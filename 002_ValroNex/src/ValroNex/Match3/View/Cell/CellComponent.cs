/*
 * Binds a view component to a model cell and unbinds it; Match3.Cell is qualified because this
 * namespace is also named Cell.
 */
using UnityEngine;

namespace ValroNex.Match3.View.Cell
{
	public interface CellComponent
	{
		void Initialize(Match3.Cell cell);
		void Deinitialize();
	}
}
