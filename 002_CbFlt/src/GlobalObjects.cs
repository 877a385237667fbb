/*
 * Exposes DateTime.MinValue through one static field shared across the program.
 */
using System;
internal class GlobalObjects
{
	public static DateTime NullDateTime = DateTime.MinValue;
}
