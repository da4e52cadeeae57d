using UnityEngine;

public class PathFromCurveXAITCurveGenerator : MonoBehaviour {
	
	/*
	 * THIS SCRIPT GENERATES A PATH FOR THE PathFromCurveController SCRIPT ATTACHED
	 * TO THE GameObject VARIABLE PROVIDED (obj)
	 * 
	 * THIS SCRIPT SHOULD BE ATTACHED TO THE PARENT OF THE obj PROVIDED
	*/
	
	public UnityEngine.AI.NavMeshPath xaitMove;
	public GameObject obj;
	
	public void Start(){
	}
	
	//MAIN FUNCTION WHERE PATH IS GENERATED
	public void GeneratePath () {
		int i = 0;
		int c = 0;

		Vector3 positionBehavior = new Vector3(0, 0, 0);
		float distance = 0;
		float height = 0f;

		// Reads the agent's current path; corners[0] is indexed below, so a path with no corners
		// leaves the request pending.
		xaitMove = GetComponent<UnityEngine.AI.NavMeshAgent>().path;

		//CHECKS IF THIS NPC IS ALREADY FOLLOWING A PATH OR A PATH GENERATION HAS BEEN REQUESTED
		if (!obj.GetComponent<PathFromCurveController>().isFollowing && (obj.GetComponent<PathFromCurveController>().pathGenerationAuthorized) && xaitMove.corners.Length > 0) {
			
			// Clearing the flag first means one authorization yields one generation; later calls
			// do nothing until the flag is set again.
			obj.GetComponent<PathFromCurveController>().pathGenerationAuthorized = false;


			// With a positive offset, the old keys are kept and new keys are appended after them,
			// continuing the earlier path.
			if (obj.GetComponent<PathFromCurveController>().pathGenerationOffset <= 0) {
			
				//DELETE PREVIOUS PATH FOR THIS OBJECT
				obj.GetComponent<PathFromCurveController>().newPathTrnX = new AnimationCurve();
				obj.GetComponent<PathFromCurveController>().newPathTrnY = new AnimationCurve();
				obj.GetComponent<PathFromCurveController>().newPathTrnZ = new AnimationCurve();
			}
			else{
				// KEEP PATH
			}
			
			// Seeding the previous position with the first corner puts the first key at distance
			// 0, plus the offset.
			positionBehavior = xaitMove.corners[0];
			
			for (c = i; c < xaitMove.corners.Length; c++) {// this is going through all the corners of the NavMeshPath generated
				
				// Key time is cumulative path length. For example, corners (0,0,0), (3,0,4) and
				// (3,0,10) give keys at 0, 5 and 11, before the offset.
				distance = Vector3.Distance(xaitMove.corners[c], positionBehavior) + distance;

				obj.GetComponent<PathFromCurveController>().newPathTrnX.AddKey(distance + obj.GetComponent<PathFromCurveController>().pathGenerationOffset, xaitMove.corners[c].x);
				
				// height stays 0, so Y keys follow the corner heights unchanged.
				obj.GetComponent<PathFromCurveController>().newPathTrnY.AddKey(distance + obj.GetComponent<PathFromCurveController>().pathGenerationOffset, xaitMove.corners[c].y + height);
				
				obj.GetComponent<PathFromCurveController>().newPathTrnZ.AddKey(distance + obj.GetComponent<PathFromCurveController>().pathGenerationOffset, xaitMove.corners[c].z);
				
				positionBehavior = xaitMove.corners[c];

			}



			// When set, walkDestination becomes one more key past the last corner, and its
			// distance is added to the total.
			if (obj.GetComponent<PathFromCurveController>().walkDestinationInvalid) {
				distance = Vector3.Distance(obj.GetComponent<PathFromCurveController>().walkDestination, positionBehavior) + distance;
				
				obj.GetComponent<PathFromCurveController>().newPathTrnX.AddKey(distance + obj.GetComponent<PathFromCurveController>().pathGenerationOffset, obj.GetComponent<PathFromCurveController>().walkDestination.x);
				
				obj.GetComponent<PathFromCurveController>().newPathTrnY.AddKey(distance + obj.GetComponent<PathFromCurveController>().pathGenerationOffset, obj.GetComponent<PathFromCurveController>().walkDestination.y);
				
				obj.GetComponent<PathFromCurveController>().newPathTrnZ.AddKey(distance + obj.GetComponent<PathFromCurveController>().pathGenerationOffset, obj.GetComponent<PathFromCurveController>().walkDestination.z);
			}


			
			// A walking object takes the manager's walking time curve and starts at once. A
			// stopped one takes the plain curve and only records the total.
			if (obj.GetComponent<PathFromCurveController>().isWalking) { // if the object is walking
				//Start WalkCoroutine when object arrives to given destination in given time;
				
				obj.GetComponent<PathFromCurveController>().pathTime = new AnimationCurve(obj.GetComponent<PathFromCurveController>().walkManagerObj.GetComponent<WalkManager>().isWalkingPathTime.keys);

				// newTotalTime is the time of the last key added, including the offset.
				obj.GetComponent<PathFromCurveController>().newTotalTime = distance + obj.GetComponent<PathFromCurveController>().pathGenerationOffset;
				
				
				obj.GetComponent<PathFromCurveController>().WalkStart(obj.GetComponent<PathFromCurveController>().walkSpeed);// walk with speed x
			}else { // if the object is stopped
				
				obj.GetComponent<PathFromCurveController>().pathTime = new AnimationCurve(obj.GetComponent<PathFromCurveController>().walkManagerObj.GetComponent<WalkManager>().pathTime.keys);
				
				obj.GetComponent<PathFromCurveController>().newTotalTime = distance + obj.GetComponent<PathFromCurveController>().pathGenerationOffset;
			}
			
		}

	}
}
