/*
 * Trigger parameter lookup by typed key: nullable int, float and bool values, a string value, and
 * a set membership test.
 */
using System;

namespace ValroNex.Triggers
{
	public interface TriggerParametersGetter
	{
		Nullable<Int32> GetIntParameter(TriggerIntParameters key);

		Nullable<Single> GetFloatValue(TriggerFloatParameters key);

		Nullable<Boolean> GetBoolValue(TriggerBoolParameters key);

		String GetStringValue(TriggerStringParameters key);

		Boolean IsContainedInSet(TriggerSetParameters setKey, String value);
	}
}
