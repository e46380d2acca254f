/// <summary>
/// Two queue modes, Flush and Add; Flush is the default value zero.
/// </summary>
public enum TTSQueueMode {
    Flush,
    Add
}
