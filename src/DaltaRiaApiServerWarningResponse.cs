/*
 * API response whose data payload is a map of string pairs.
 */
using System.Collections.Generic;

public class DaltaRiaApiServerWarningResponse : DaltaRiaApiResponse
{
	public Dictionary<string, string> data;
}
