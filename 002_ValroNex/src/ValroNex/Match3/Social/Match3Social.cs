/*
 * Sends and requests lives for a list of user strings, with checks for whether each is allowed.
 */
using System.Collections.Generic;

namespace ValroNex.Match3.Social
{
	public interface Match3Social
	{
		void RequestLive(List<string> users);
		void SendLive(List<string> users);
		
		bool CanRequestLives();
		bool CanSendLives();
	}
}
