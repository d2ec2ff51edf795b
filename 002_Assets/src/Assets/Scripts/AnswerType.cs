// AskQuestion.answerType
public static class AnswerType
{
    /// <summary>
    /// Plain ints, so they compare directly with the stored answerType value.
    /// </summary>
    public const int OKAY = 0;
    public const int REQUEST = 1;
    public const int ANSWER = 2;
}
