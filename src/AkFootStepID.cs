/*
 * Marker class that stores one numeric footstep sound ID.
 */
using System;

[Serializable]
public class AkFootStepID
{
	public int m_FootStepID;
}
