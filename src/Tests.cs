/*
 * Holds manual experiments that log results to the console: property access on an array,
 * byte-to-digit round trips, list ranges, sequence comparison and char-to-byte conversion.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;

public class Tests : MonoBehaviour
{
    uint[] testArray = new uint[] { 1, 2, 3, 3, 4, 5, 6 };

    uint[] TestArray
    {
        get { return testArray; }

        set 
        {
            testArray = value;
            Debug.Log( "Sets!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!" );
        }
    }

    public float x;
    public float y;

    void Start()
    {
        // Only the getter runs here, so the element changes in place and the setter's log is not
        // printed.
        TestArray[2] = 0;
    }

    public float a = 10f;
    public float b = 10f;
    public float alpha = 10f;

    public void Test1()
    {
        byte[] array = { 11, 0, 22, 125, 126, 127, 128, 129 };
        var builder = new StringBuilder();

        foreach( byte b in array )
        {
            // Each byte becomes exactly three digits, 11 as 011, so the loop below can cut the
            // string every three characters and parse each piece back.
            builder.Append( b.ToString("000") );
        }

        var l = new List<byte>();
        for( int i = 0; i < builder.ToString().Length; i += 3 )
        {
            Debug.Log( Convert.ToByte(builder.ToString( i, 3 )) );
        }
        Debug.Log( builder.ToString() );

    }

    public void Test2()
    {
        var array = new int[] { 20, 0, 235, 5, 7 };
        var subArray = new ArraySegment<int>( array, 2, 2 );

        var list = new List<int>( array );
        foreach(var item in list.GetRange( 2, 2 ) )
        {
            Debug.Log( "Test2: " + item );
        }
    }

    public void Test3()
    {
        var array = new byte[] { 20, 0, 235, 5, 7};
        var otherArray = new byte[] { 20, 0, 235, 5 };

        // SequenceEqual returns false when lengths differ, so these arrays of five and four
        // elements log Not equals!
        if( array.SequenceEqual( otherArray ) )
        {
            Debug.Log( "Equals!" );
        }
        else
        {
            Debug.Log( "Not equals!" );
        }

    }

    public byte[] StringToBytes( string str )
    {
        var list = new List<byte>();
        foreach( var chr in str )
        {
            // Each char yields two bytes in the platform's byte order.
            list.AddRange( BitConverter.GetBytes( chr ) );
        }

        return list.ToArray();
    }

}
