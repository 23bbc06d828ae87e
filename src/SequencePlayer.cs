/*
 * Plays Sequence coroutines on this component, by default the first array entry at Start; a
 * sequence can also be chosen by object name, and an unknown name or empty array plays nothing.
 */
using UnityEngine;

[AddComponentMenu("Sequence Player")]
public class SequencePlayer : MonoBehaviour 
{
	public Sequence[]	sequenceArray;
	public bool			playAtStart = true;

	// Use this for initialization
	void Start () 
	{
		if( playAtStart )
			Play();
	}

	public void Play()
	{
		if( sequenceArray != null && sequenceArray.Length > 0  )
			Play( sequenceArray[0] );
	}

	public void Play( string seqName )
	{
		Play( GetSequenceByName( seqName ) );
	}

	public void Play( Sequence sequence )
	{
		if( sequence != null )
			StartCoroutine( sequence.Play() );
	}

	private Sequence GetSequenceByName( string seqName )
	{
		foreach( Sequence s in sequenceArray )
		{
			if( s.name == seqName )
				return s;
		}
		return null;
	}

}
