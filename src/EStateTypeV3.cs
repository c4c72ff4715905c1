/*
 * State ids of the sprite FSM; none is 0, which FSM3D answers when there is no state.
 */
public enum EStateTypeV3
{
    STAND = 1,
    MOVE = 2,
    DIE = 3,
}
