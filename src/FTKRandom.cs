/*
 * Seedable wrapper around System.Random that stores the seed and records each draw as an int in
 * m_LastRandom. CheckLast compares a value against that record. Integer ranges, list picks and
 * shuffles all derive from NextFloat. The static helpers use the given instance, or
 * UnityEngine.Random when it is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class FTKRandom
{
    public int OriginalSeed { get; private set; }

    public System.Random m_Random;
    private int m_LastRandom;

    public FTKRandom()
    {
        OriginalSeed = new System.Random().Next();
        m_Random = new System.Random( OriginalSeed );
        m_LastRandom = 0;
    }

    public FTKRandom( int _seed )
    {
        OriginalSeed = _seed;
        m_Random = new System.Random( OriginalSeed );
        m_LastRandom = 0;
    }

    public int LastRandom()
    {
        return m_LastRandom;
    }

    public float NextFloat()
    {
        float random_val = (float)m_Random.NextDouble();
        // A float draw is also recorded, scaled onto the int range, so CheckLast works for both
        // kinds of draw.
        m_LastRandom = (int)(random_val * Int32.MaxValue);
        return random_val;
    }

    public int Next()
    {
        m_LastRandom = m_Random.Next();
        return m_LastRandom;
    }

    public int Next( int _min, int _max )
    {
        // Replaces random.Next(_min, _max) to ensure max is ALWAYS excluded
        float random_val = NextFloat();
        // Scales a float draw onto the span. For example, min 2, max 5 and a draw of 0.7 give 2 +
        // (int)2.1 = 4.
        return _min + (int)((random_val) * (_max - _min));
    }

    public int Range( int _min, int _maxPlusOne )
    {
        return Next( _min, _maxPlusOne );
    }

    public T GetRandomElementFromList<T>( List<T> _list )
    {
        if (_list.Count == 0)
        {
            // Returns default(T) for an empty collection instead of throwing. The array version
            // below does the same.
            return default(T);
        }

        return _list[Next(0, _list.Count)];
    }

    public T GetRandomElementFromArray<T>( T[] _array )
    {
        if (_array.Length == 0)
        {
            return default(T);
        }

        return _array[Next(0, _array.Length)];
    }

    /// <summary>
    /// Rebuilds the list by drawing random remaining items one at a time. Remove takes out the
    /// first equal item, so the loop runs exactly count times.
    /// </summary>
    public void ShuffleList<T>( List<T> _list )
    {
        int count = _list.Count;

        List<T> temp = new List<T>( _list );
        _list.Clear();

        while (_list.Count != count)
        {
            T item = temp[Next( 0, temp.Count )];
            _list.Add( item );
            temp.Remove( item );
        }
    }

    public bool CheckLast( int _last )
    {
        return (_last == m_LastRandom);
    }

    public static float NextFloat( FTKRandom _r )
    {
        if (_r != null)
        {
            return _r.NextFloat();
        }

        // Uses Unity's global generator when no instance is given. The int Range fallback below
        // also excludes its maximum.
        return UnityEngine.Random.value;
    }

    public static int Range( FTKRandom _r, int _min, int _maxPlusOne )
    {
        if (_r != null)
        {
            return _r.Range( _min, _maxPlusOne );
        }

        return UnityEngine.Random.Range( _min, _maxPlusOne );
    }
}
