/*
 * Exception whose message is passed unchanged to the base Exception through Message.
 */
using System;

namespace UI
{
	public class UIBuilderAssemblyProcessException : Exception
	{
		public UIBuilderAssemblyProcessException(string message) : base(Message(message)) { }
		
		static string Message(string message)
		{
			return message;
		}
	}
}
