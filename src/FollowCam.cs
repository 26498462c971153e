/*
 * MonoBehaviour whose Start and Update hooks have empty bodies.
 */
using UnityEngine;

public class FollowCam : MonoBehaviour
{
	private void Start()
	{
		
	}

	private void Update()
	{
		
	}
}
