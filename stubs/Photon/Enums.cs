// Stand-in for PUN's CloudRegionCode, DisconnectCause, ConnectionState, CustomAuthenticationType and AuthenticationValues.
using System;

public enum CloudRegionCode { eu = 0, us = 1, asia = 2, jp = 3, au = 5, usw = 6, sa = 7, cae = 8, kr = 9, @in = 10, ru = 11, rue = 12, cn = 13, none = 4 }

public enum DisconnectCause
{
	ExceptionOnConnect = 1023, Exception = 1026, InternalReceiveException = 1039, DisconnectByClientTimeout = 1040,
	DisconnectByServerTimeout = 1041, DisconnectByServerUserLimit = 1042, DisconnectByServerLogic = 1043,
	InvalidRegion = 32756, MaxCcuReached = 32757, InvalidAuthentication = 32767
}

/// <summary>
/// PUN's ConnectionState also has Disconnecting and InitializingApplication, but this stub never
/// takes either state.
/// </summary>
public enum ConnectionState { Disconnected, Connecting, Connected }

public enum CustomAuthenticationType : byte { Custom = 0, None = byte.MaxValue }

public class AuthenticationValues
{
	public CustomAuthenticationType AuthType = CustomAuthenticationType.None;
	public string AuthGetParameters = "";

	public void AddAuthParameter(string key, string value)
	{
		AuthGetParameters += (AuthGetParameters.Length == 0 ? "" : "&") + Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(value);
	}
}
