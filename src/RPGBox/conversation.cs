/*
 * Each talk advances to the next response, wrapping back to the first after the last, and writes
 * it to the console.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

namespace RPGBox
{	[System.Serializable]
	public class conversation
	{	public int lastResponse = -1;
		public string [] responses = new String[1];
		
		public conversation ()
		{
		}
		
		public void talk()
		{	if( lastResponse +1 < responses.Length)
			{	lastResponse+=1;
			}
			else
			{	lastResponse = 0;
			}
			
			Console.WriteLine( responses[lastResponse]);
		}
	}
}
