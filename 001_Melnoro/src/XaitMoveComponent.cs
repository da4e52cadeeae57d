/*
 * Exposes a movement entity's interface as a Unity component: static lookup helpers, a target
 * setter, stop actions, settable properties and init and deinit callback delegates. Every method
 * returns a fixed result without reading its arguments, and the properties are plain
 * auto-properties with no side effects. WalkEvent branches on whether this component is present on
 * an object.
 */
using System;
using UnityEngine;
using XAIT.Map.Path;


/// <summary>
/// The 3D object representing the entity in 3D environment
/// </summary>
public class XaitMoveComponent : MonoBehaviour
{
    public OnXaitMoveDeinitDelegate FunctionOnXaitMoveDeinit;

    public OnXaitMoveInitDelegate FunctionOnXaitMoveInit;


    //-------------------------------------------------------------------------
    // Logic
    //-------------------------------------------------------------------------

    public static XaitMoveComponent FindInParentRecursively(Transform start)
    {
        // Returns null for any start transform.
        return null;
    }

    /// <summary>
    /// Writes Vector3.zero to out_navmeshPos and returns 0, whatever pos and radius are.
    /// </summary>
    public static int SearchNearestPointOnNavmesh(out Vector3 out_navmeshPos, Vector3 pos, float radius)
    {
        out_navmeshPos = Vector3.zero;
        return 0;
    }


    //-------------------------------------------------------------------------
    // Target
    //-------------------------------------------------------------------------

    public SearchRequest.ErrorCode SetNewTarget(Vector3 target)
    {
        // Reports ERROR_NO_ERROR for any target without requesting a path.
        return SearchRequest.ErrorCode.ERROR_NO_ERROR;
    }


    //-------------------------------------------------------------------------
    // Action
    //-------------------------------------------------------------------------

    public void StopEntity()
    {
        
    }
    
    /// <summary>
    /// Does nothing; WalkEvent calls Stop on the NavMeshAgent, not on this component.
    /// </summary>
    public void Stop()
    {
    }

    //-------------------------------------------------------------------------
    // Getter Setter
    //-------------------------------------------------------------------------

    public Vector3 CenterPosition { get; set; }
    public bool CollisionEnabled { get; set; }
    public PathResult CurrentPath { get; set; }
    public Vector3 FeetPosition { get; set; }
    public float Height { get; set; }
    public bool IsConnected { get; set; }
    public float MaxAcceleration { get; set; }
    public float MaxSpeed { get; set; }
    public float Radius { get; set; }
    public bool ShowPath { get; set; }
    public float UpDivergence { get; set; }
    public MoveBasicEntity XaitEntity { get; set; }

    public delegate void OnXaitMoveDeinitDelegate();

    public delegate void OnXaitMoveInitDelegate();
}
