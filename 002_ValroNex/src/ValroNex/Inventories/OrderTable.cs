/*
 * Per order, callbacks taking a world position can be added and removed, and NotifyOrder passes
 * such a position for an order.
 */
using UnityEngine;
using System;

namespace ValroNex.Inventories
{
	public interface OrderTable <T>
	{
		void AddOrder(T order, Action<Vector3> action);

		void RemoveOrder(T order, Action<Vector3> action);

		void NotifyOrder(T order, Vector3 worldPosition);
	}
}
