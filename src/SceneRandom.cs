/*
 * On Start, hides every listed object, then shows one random pick; an empty list is skipped.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneRandom : MonoBehaviour
{
	public List<GameObject> list;

	void Start ()
	{
		if(list.Count > 0)
		{
			for(int i =0; i< list.Count; i++)
			{
				list[i].gameObject.SetActive(false);
			}
			int value = Random.Range(0, list.Count);
			list[value].gameObject.SetActive(true);
		}
	}
}
