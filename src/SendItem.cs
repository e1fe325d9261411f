using System.Collections.Generic;

namespace DorreLix
{
	public class SendItem
	{
		public int login_id;
		public string login_email;
		public int event_id;
		public int event_city;
		public string filename;
		public string subject;
		public string message;
		/// <summary>
		/// Null until a caller assigns a list, since no initializer creates one.
		/// </summary>
		public List<SendScanData> scan_data;
	}

	public class SendScanData
	{
		public string student_barcode;
		public string scan_type;
		public int priority;
		public string comments;
		/// <summary>
		/// Held as plain text, so nothing here parses or checks the time.
		/// </summary>
		public string scan_time;
	}
}
