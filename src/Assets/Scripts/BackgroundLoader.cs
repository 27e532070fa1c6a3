/*
 * Instantiates each background prefab under this object, one per frame, collects their
 * SpriteRenderers and hands the list to the camera manager, which then loads the backgrounds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
  
public class BackgroundLoader : MonoSingleton<BackgroundLoader> {
     
    public GameObject[] m_Background;

	public IEnumerator Load () 
	{
        List<SpriteRenderer> listBack = new List<SpriteRenderer>();
        for (int i = 0; i < m_Background.Length; ++i)
        {
            GameObject gamObj = Instantiate(m_Background[i]);
            gamObj.transform.SetParent(this.transform);
            listBack.Add(gamObj.GetComponent<SpriteRenderer>());
             
            yield return null;
        } 

		MonoSingleton<CameraManager>.Instance.m_Background = listBack;
		MonoSingleton<CameraManager>.Instance.LoadBackground();
	}
}
