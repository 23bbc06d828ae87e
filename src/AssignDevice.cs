using System;

// The device a player claimed a character slot with.
[Serializable]
public class AssignDevice
{
	public enum Type
	{
		None,
		Mouse,
		Controller,
	}

	public Type m_Type;
	public int m_DeviceID;

	public AssignDevice(Type _type, int _deviceID)
	{
		m_Type = _type;
		m_DeviceID = _deviceID;
	}

	public int ControllerID
	{
		get { return m_DeviceID; }
	}
}
