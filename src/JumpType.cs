/// <summary>
/// Two jump kinds, fullHeight and halfHearted, numbered 0 and 1.
/// </summary>
public enum JumpType { fullHeight, halfHearted }
