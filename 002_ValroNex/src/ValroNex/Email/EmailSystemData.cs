/*
 * Plain data classes for the email feature: message details with sender, attachment and a date,
 * plus argument objects for reading, sending and listing messages and for reporting results and
 * unread counts. They hold no logic.
 */
using System.Collections.Generic;

namespace ValroNex.Email
{
	public class ReadMessageCompleteArguments {
		public int msgId;
	}

	public class SendMessageCompleteArguments {
		public bool result;
	}

	public class UserInfo {
		public string name;
		public int level;
		public string avatar;
	}

	/// <summary>
	/// Holds calendar and time fields together with warning and error counts; MessageInfo uses it
	/// for expDate.
	/// </summary>
	public class Data {
		public int year;
		public int month;
		public int day;
		public int hour;
		public int minute;
		public float fraction;
		public int warning_count;
		public int error_count;
	}

	public class Attach {
		public int count;
		public string name;
		public string type;
	}

	public class MessageInfo {
		public int messageId;
		public string text;
		public Attach attach;
		public string subject;
		public Data expDate;
		public UserInfo from;
	}

	public class SetMessagesArguments {
		public List<MessageInfo> messages;
	}

	public class SetUnreadMessagesCountArguments
	{
		public int count;
	}

	public class GetMessagesWithParamsArguments
	{
		public int limit { get; set; }
		public int startMessageId { get; set; }
	}

	public class ReadMessageArguments
	{
		public int msgId { get; set; }
		public int limit { get; set; }
		public int startMessageId { get; set; }
	}

	public class SendMessageArguments
	{
		public string userId { get; set; }
		public string text { get; set; }
		public Attach attach { get; set; }
	}
}
