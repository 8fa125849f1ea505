/*
 * Kinds of feedback; ToString yields the lowercase names sent as the id field.
 */
namespace Common.Enums
{
    public enum FeedbackType
    {
        bug = 0,
        meeting,
        feedback
    }
}
