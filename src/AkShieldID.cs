/*
 * Holds the shield-block switch value, which is cast to uint when played.
 */
using System;

[Serializable]
public class AkShieldID
{
	public int m_ShieldID;
}
