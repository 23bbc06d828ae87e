/*
 * Attribute that types can carry, taking a URL string argument.
 */
using System;

public class HelpURL : Attribute
{
	public HelpURL(string url)
	{
	}
}
