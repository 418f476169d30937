/*
 * Five moods ordered from very happy down to angry, numbered 0 to 4.
 */
namespace QuameMex.Engine
{
    public enum Mood
    { 
        VeryHappy,
        Happy,
        Satisfied,
        Demotivated,
        Angry
    }
}
