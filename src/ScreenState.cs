/*
 * Defines four states: two steady ones and two transitions between them.
 */
namespace AntMission
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
