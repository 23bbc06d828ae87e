// Stand-in for the engine's UnityException.
using System;

namespace UnityEngine
{
	public class UnityException : Exception
	{
	}
}
