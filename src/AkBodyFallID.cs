/*
 * Marker class that stores one numeric body-fall sound ID.
 */
using System;

[Serializable]
public class AkBodyFallID
{
	public int m_BodyFallID;
}
