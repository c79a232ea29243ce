/*
 * Extends SagaInfo with starting the proceed level, dialog on by default, moving on, and a
 * settable change callback.
 */
using System;

namespace ValroNex.Saga
{
	public interface SagaModificator : SagaInfo
	{
		void StartProceedLevel(bool showLevelDialog = true);
		void GoToNext();
		
		Action Modified { get; set; }
	}
}
