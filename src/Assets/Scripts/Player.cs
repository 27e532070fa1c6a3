/*
 * Holds the player's sprite renderers and a gym level used for random success checks.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
	public List<SpriteRenderer> Renderer;

	private float m_GymLevel = 100f;

	public bool GymRandom
	{
		// Rolls an integer from 0 to 99, so with the level at 100 every roll passes.
		get { return Random.Range(0, 100) < m_GymLevel; }
	}

	public float Gym
	{
		get { return m_GymLevel; }
	}
}
