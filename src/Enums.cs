/*
 * Declares shared enum vocabularies for ropes, linked mechanisms, part disassembly and elevator
 * motion and doors, plus one float constant; none of it holds logic or state.
 */
using UnityEngine;

public enum RopeColliderType
{
    DEFAULT,
    Sphere,
    Capsule,
}

public enum RopeConstraint
{
    NONE, X_Y, Y_Z, Z_X,
}

public enum BasicRopeTypes
{
    NONE, Line, Prefab, Mesh, Cloth,
}

public enum RopeAttachmentJointType
{
    Fixed, Hinge,
}

//拘束条件
public enum LinkedCondition
{
    Movement, Rotation,
}

//抱き合わせ機構動作モード
public enum LinkedMovementMode
{
    Rotation, Translation,
}


//部品取り外し状態
public enum DisassembleState
{
    Assembled, Disassembled, InProgress,
}

public enum ConstraintCondition
{
    Disassembled, Detach, LinkedDisassemble, SameName
}

public static class MovementState
{
    public const float MovingUp = 0.0f;
}


public enum ElevatorState
{
    /// <summary>
    /// Stopped is pinned to 0, so an unset ElevatorState field reads as Stopped; MovingUp through
    /// LandingUp follow as 1 to 4.
    /// </summary>
    Stopped = 0,
    MovingUp,
    MovingDown,
    LandingDown,
    LandingUp,
}

//エレベータの扉とその状態
public enum ElevatorDoorState
{
    Closed, Opening, Open, Closing
}
