/*
 * A MonoBehaviour whose empty Start runs no code.
 */
using UnityEngine;

	public class SteamUtilities : MonoBehaviour
	{
		void Start()
		 {
	
		}
	
		
	}
