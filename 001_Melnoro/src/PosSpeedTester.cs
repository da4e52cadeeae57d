/*
 * Measures how fast game time runs against real time: after a settle wait it sets Time.timeScale
 * to speedToTest for timeToTest real seconds, sums scaled frame time in Update, then restores
 * normal speed and logs the ratio.
 */
using System.Collections;

using UnityEngine;


public class PosSpeedTester : MonoBehaviour 
{

	public float speedToTest = 80;

	public float timeToTest = 5;


	private float totalTime;

	private float actualStartTime;


	public void Start()
	{
		StartCoroutine(SpeedTest());
	}

	public IEnumerator SpeedTest()
	{
		//Give it some time to init, etc.
		yield return new WaitForSeconds(5);
		yield return new WaitForEndOfFrame();
		Time.timeScale = speedToTest;
		yield return new WaitForEndOfFrame();
		totalTime = 0;
		actualStartTime = Time.realtimeSinceStartup;
		// realtimeSinceStartup ignores timeScale, so the test lasts timeToTest real seconds.
		while (Time.realtimeSinceStartup - actualStartTime < timeToTest)
		{

			yield return new WaitForEndOfFrame();
		}

		Time.timeScale = 1;

		float actualTotalTime = Time.realtimeSinceStartup - actualStartTime;
		// Example: speed 80 held for 5 real seconds should add about 400 to totalTime, giving 80;
		// a lower result means game time fell behind the requested scale.
		float perceivedSpeed = totalTime / actualTotalTime;
		Debug.LogError("The perceived speed was " + perceivedSpeed + ". " + totalTime + " seconds passed according to the in-game clock.");

		
	}


	public void Update()
	{
		//This is independent of the actual speed set.
		totalTime += Time.deltaTime;
	}
	
}
