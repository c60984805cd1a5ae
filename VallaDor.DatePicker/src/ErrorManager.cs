/*
 * Writes an exception's message, with a fixed prefix, to the console.
 */
using System;

namespace VallaDor.DatePicker
{
	static class ErrorManager
	{
		public static void AddLog(this System.Exception ex)
		{
			Console.WriteLine("VallaDor.DatePicker error : "+ex.Message);
		}
	}
}
