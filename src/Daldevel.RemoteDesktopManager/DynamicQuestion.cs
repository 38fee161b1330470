using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("DynamicQuestion")]
	public class DynamicQuestion : NSObject
	{
		#region Fields

		private bool _isSecured;
		private string _question;
		/// <summary>
		/// Starts empty rather than null, so bindings always receive a string.
		/// </summary>
		private string _answer = String.Empty;

		#endregion

		public DynamicQuestion()
		{

		}

		[Export("answer")]
		public string Answer
		{
			get { return _answer; }
			set
			{
				// Personalization, PropertyChanged event needs to be raise same as ObservableObject
				WillChangeValue("answer");
				_answer = value;
				DidChangeValue("answer");
			}
		}

		/// <summary>
		/// Unlike Answer and Secured, this setter raises no change notification. Bound views only
		/// see a value set before binding.
		/// </summary>
		[Export("question")]
		public string Question
		{
			get { return _question; }
			set
			{
				_question = value;
			}
		}

		[Export("secured")]
		public bool Secured
		{
			get { return _isSecured; }
			set
			{
				// Personalization, PropertyChanged event needs to be raise same as ObservableObject
				WillChangeValue("secured");
				_isSecured = value;
				DidChangeValue("secured");
			}
		}
	}
}
